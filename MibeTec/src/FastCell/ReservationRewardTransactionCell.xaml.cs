/*
 * Shows one reward transaction in a list row, copying its amount, type and description into labels
 * whenever the binding context changes.
 */
using MibeTec.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec.FastCell
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReservationRewardTransactionCell : ViewCell
	{	
		#region Constructor
		public ReservationRewardTransactionCell ()
		{
			InitializeComponent ();
        }
		#endregion

		#region 데이터 바인딩
		protected override void OnBindingContextChanged()
		{
			var row = this.BindingContext as RewardTransactionModel;
			// A null context or any other type leaves the labels unchanged.
			if (row != null)
			{
				// Adds group separators and keeps at least one digit, so 1234567 shows as
				// 1,234,567 and 0 shows as 0.
				Amount.Text = row.Amount.ToString("###,###,##0");
                TranType.Text = row.TranType;
                Description.Text = row.Description;
            }
		}
		#endregion
	}
}
