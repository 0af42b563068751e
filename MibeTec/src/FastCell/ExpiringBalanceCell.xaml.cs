/*
 * List cell that, whenever its binding context changes to an ExpiringBalancesDetailModel, fills
 * its labels with the balance in currency format and the expiration date in general date/time
 * format.
 */
using MibeTec.Model;

using Xamarin.Forms;

namespace MibeTec.FastCell
{
    public partial class ExpiringBalanceCell : ViewCell
    {
        public ExpiringBalanceCell() : base()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            var model = this.BindingContext as ExpiringBalancesDetailModel;
            if (model != null)
            {
                this.Balance.Text = model.Balance.ToString("c");
                ExpirationDate.Text = model.ExpirationDate.ToString("g");
            }
        }
    }
}
