/*
 * Fills a list cell's views from a TeeTimeModel each time its binding context changes, copying
 * values by hand instead of binding them.
 */
using Xamarin.Forms;
using MibeTec.Model;
using MibeTec.Controls;
using PCLStorage;

namespace MibeTec.FastCell
{
	public partial class HotDealTeeTimeCell : ViewCell
	{
		public HotDealTeeTimeCell ()
		{
			InitializeComponent ();
		}

		protected override void OnBindingContextChanged ()
		{
			// A null or non-TeeTimeModel context leaves earlier values shown.
			TeeTimeModel m = this.BindingContext as TeeTimeModel;
			if (m != null) {
				
				RelativeLayout.BackgroundColor = m.BackgroundColor;
				// The "t" format gives the current culture's short time, such as "2:30 PM".
				TeeTime.Text = m.TeeTime.ToString ("t");
				Players.Text = m.Players;
				Price.Text = m.Price;
				Course.Text = m.CourseName;
				stkBuy.IsVisible = m.ShowBuyButton;
				stkCourse.IsVisible = m.ShowCourseName ;
				btnBuy.Command = m.BuyCommand;
			}
		}
	}
}
