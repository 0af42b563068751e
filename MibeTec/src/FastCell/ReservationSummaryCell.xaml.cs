/*
 * Shows a reservation summary in a list cell by copying the formatted total, tee time and player
 * count into named views whenever the binding context changes.
 */
using Xamarin.Forms;

using MibeTec.Model;

namespace MibeTec.FastCell
{
	public partial class ReservationSummaryCell : ViewCell
	{
		public ReservationSummaryCell ()
		{
			InitializeComponent ();
		}

		protected override void OnBindingContextChanged ()
		{
			var c = BindingContext as ReservationSummaryModel;

			// Any other binding context, including null, leaves the views unchanged.
			if (c != null)
			{
				// "c" formats as currency and "g" below as short date plus short time, both in the
				// current culture.
				TotalAmount.Text = c.TotalAmount.ToString ("c");
				TeeTimeTeeDateTime.Text = c.TeeTimeTeeDateTime.ToString ("g");
				NumberOfPlayers.Text = c.NumberOfPlayers.ToString ();
			}
		}
	}
}
