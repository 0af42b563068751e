/*
 * Request listing read message ids; MessagesRead starts as an empty list.
 */
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class UpdateMessagesRequest : RequestBase
    {
        public List<int> MessagesRead { get; set; } = new List<int>();
    }
}
