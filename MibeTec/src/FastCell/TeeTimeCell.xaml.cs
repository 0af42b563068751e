/*
 * Fills the cell's named views from a TeeTimeModel whenever its binding context changes to one.
 */
using Xamarin.Forms;

using MibeTec.Model;

namespace MibeTec.FastCell
{
	public partial class TeeTimeCell : ViewCell
	{
		public TeeTimeCell ()
		{
			InitializeComponent ();
		}

		protected override void OnBindingContextChanged ()
		{
			var dataModel = BindingContext as TeeTimeModel;
			if (dataModel != null) {
				this.RelativeLayout.BackgroundColor = dataModel.BackgroundColor;
				// "t" gives the current culture's short time, such as 2:30 PM.
				this.TeeTime.Text = dataModel.TeeTime.ToString ("t");
				this.Players.Text = dataModel.Players;
				this.Price.Text = dataModel.Price;
				this.Course.Text = dataModel.CourseName;
			}
		}
	}
}
