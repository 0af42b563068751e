/*
 * Plain holder for the background image strings and a current-background number; it raises no
 * change notices.
 */
using System.Collections.Generic;

namespace MibeTec.Model
{
    public class AppModel
    {
        public List<string> BackgroundImages { get; set; } = new List<string>();
        public int CurrentBackGround;
    }

}
