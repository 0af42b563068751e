/*
 * Code-behind for a RelativeLayout whose child views are built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec.Controls 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageTabDisplay : RelativeLayout
    {
        public MessageTabDisplay ()
        {
            InitializeComponent ();
        }
    }
}
