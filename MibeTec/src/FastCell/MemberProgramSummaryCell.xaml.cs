/*
 * A list cell that copies a member program summary's name, member number and code into its labels
 * whenever its binding context changes, without using XAML bindings.
 */
using Xamarin.Forms;
using MibeTec.Model;

namespace MibeTec.FastCell
{
    public partial class MemberProgramSummaryCell : ViewCell
    {
        public MemberProgramSummaryCell()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            var data = this.BindingContext as MemberProgramsSummaryModel;

            // A null context or one of another type leaves the labels showing their previous
            // values.
            if (data != null)
            {
                Name.Text = data.Name;
                MemberNumber.Text = data.MemberNumber;
                MemberCode.Text = data.MemberCode;
            }
        }
    }
}
