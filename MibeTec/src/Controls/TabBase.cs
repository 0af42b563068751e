/*
 * NavigationPage subclass, optionally wrapping a root page, that adds an overridable TabPagesType
 * property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec.Controls
{
    public class TabBase : NavigationPage
    {
        public TabBase(Page root):base(root)
        {

        }

        public TabBase() : base()
        {

        }

        public virtual TabPages TabPagesType { get; set; }
    }
}
