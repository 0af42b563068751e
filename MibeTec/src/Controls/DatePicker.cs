/*
 * A calendar with a Cancel button under it. Picking today or a later date raises DateSelected and
 * hides the control. Picking a past date clears the selection and leaves it open. Cancel hides it
 * without raising the event. Show makes it visible and moves both the selection and the displayed
 * month to the given date.
 */
using System;
using XLabs.Forms.Controls;
using Xamarin.Forms;

namespace MibeTec.Controls
{
	public class DatePicker : StackLayout
	{
		public event EventHandler<DateTime> DateSelected;
		public CalendarView Calendar { get; set; }
		public Button CancelButton { get; set; }
        public void SetDate(DateTime date)
        {
            Calendar.SelectedDate = date;
        }
		public DatePicker ()
		{
			Spacing = 0;

			Calendar = new CalendarView();
			Children.Add (Calendar);
			// The range starts on the first day of the current month, so earlier days of this
			// month stay visible and can be tapped, and Calendar_DateSelected rejects them.
			Calendar.MinDate = XLabs.Forms.Controls.CalendarView.FirstDayOfMonth (DateTime.Today);
			// If today is in March, the last selectable day is the end of March next year.
			Calendar.MaxDate = XLabs.Forms.Controls.CalendarView.LastDayOfMonth(DateTime.Today.AddMonths(12));
			Calendar.SelectionBackgroundStyle = CalendarView.BackgroundStyle.CircleFill;
			Calendar.TodayBackgroundStyle = CalendarView.BackgroundStyle.CircleOutline;
			Calendar.SelectedDateBackgroundColor = Xamarin.Forms.Color.Red.MultiplyAlpha (0.3);
			Calendar.SelectedDate = DateTime.Today;
			Calendar.ShowNavigationArrows = true;
			Calendar.DisplayedMonth = DateTime.Today;
			Calendar.DateSelected += Calendar_DateSelected;
			Calendar.BackgroundColor = Color.White;

			CancelButton = new Button ();
			Children.Add (CancelButton);
			CancelButton.Text = "Cancel";
			CancelButton.BackgroundColor = Color.White;
			CancelButton.TextColor = Color.Black;
			CancelButton.Clicked += Button_Clicked;
		}

		void Button_Clicked (object sender, EventArgs e)
		{
			this.IsVisible = false;
		}

		public void Show (DateTime teeDate)
		{
			this.IsVisible = true;
            Calendar.SelectedDate = teeDate;
			Calendar.DisplayedMonth = teeDate;
		}

		void Calendar_DateSelected (object sender, DateTime e)
		{
			// A past date clears the selection without raising DateSelected, so the picker stays
			// open for another choice.
			if (e < DateTime.Today)
			{
				Calendar.SelectedDate = null;
			}
			else
			{
				// Subscribers receive the inner calendar as the sender, not this picker.
				DateSelected?.Invoke(sender, e);
				IsVisible = false;
			}
		}
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {            
            // Gives the calendar the full constraint size before the base layout measures the
            // children.
            Calendar.Layout(new Rectangle(0, 0, widthConstraint, heightConstraint));
            return base.OnMeasure(widthConstraint, heightConstraint);
        }
	}
}
