// Stands in for XLabs.Forms.Controls.CalendarView (package XLabs.Forms): a month calendar drawn
// with Forms views. Tapping a day (or a host calling NotifyDateSelected) selects it and raises
// DateSelected. Each day button's StyleId is its date as yyyy-MM-dd.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
	public class CalendarView : ContentView
	{
		public enum BackgroundStyle
		{
			CircleFill,
			CircleOutline
		}

		const int Weeks = 6;
		const int DaysInWeek = 7;

		readonly Button prevButton;
		readonly Button nextButton;
		readonly Label monthLabel;
		readonly Label[] dayNameLabels = new Label[DaysInWeek];
		readonly Button[] dayButtons = new Button[Weeks * DaysInWeek];
		readonly DateTime[] dayDates = new DateTime[Weeks * DaysInWeek];

		DateTime minDate = DateTime.MinValue;
		DateTime maxDate = DateTime.MaxValue;
		DateTime? selectedDate;
		DateTime displayedMonth = FirstDayOfMonth(DateTime.Today);
		bool showNavigationArrows = true;
		BackgroundStyle selectionBackgroundStyle = BackgroundStyle.CircleFill;
		BackgroundStyle todayBackgroundStyle = BackgroundStyle.CircleOutline;
		Color selectedDateBackgroundColor = Color.Accent;

		/// <summary>
		/// Raised with the picked day, after SelectedDate is set to it.
		/// </summary>
		public event EventHandler<DateTime> DateSelected;

		public CalendarView()
		{
			prevButton = new Button { Text = "<", StyleId = "PrevMonth" };
			prevButton.Clicked += (s, e) => DisplayedMonth = DisplayedMonth.AddMonths(-1);
			nextButton = new Button { Text = ">", StyleId = "NextMonth" };
			nextButton.Clicked += (s, e) => DisplayedMonth = DisplayedMonth.AddMonths(1);
			monthLabel = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

			var header = new Grid { ColumnSpacing = 0 };
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			header.Children.Add(prevButton, 0, 0);
			header.Children.Add(monthLabel, 1, 0);
			header.Children.Add(nextButton, 2, 0);

			var days = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
			for (int column = 0; column < DaysInWeek; column++)
				days.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			for (int column = 0; column < DaysInWeek; column++)
			{
				dayNameLabels[column] = new Label { HorizontalTextAlignment = TextAlignment.Center };
				days.Children.Add(dayNameLabels[column], column, 0);
			}
			for (int i = 0; i < dayButtons.Length; i++)
			{
				int index = i;
				var button = new Button { BackgroundColor = Color.Transparent };
				button.Clicked += (s, e) => NotifyDateSelected(dayDates[index]);
				dayButtons[i] = button;
				days.Children.Add(button, i % DaysInWeek, 1 + i / DaysInWeek);
			}

			Content = new StackLayout { Spacing = 0, Children = { header, days } };
			Redraw();
		}

		public DateTime MinDate
		{
			get { return minDate; }
			set { minDate = value.Date; Redraw(); }
		}

		public DateTime MaxDate
		{
			get { return maxDate; }
			set { maxDate = value.Date; Redraw(); }
		}

		public DateTime? SelectedDate
		{
			get { return selectedDate; }
			set { selectedDate = value?.Date; Redraw(); }
		}

		/// <summary>
		/// The month shown; any day of it may be given.
		/// </summary>
		public DateTime DisplayedMonth
		{
			get { return displayedMonth; }
			set { displayedMonth = FirstDayOfMonth(value); Redraw(); }
		}

		public bool ShowNavigationArrows
		{
			get { return showNavigationArrows; }
			set { showNavigationArrows = value; Redraw(); }
		}

		public BackgroundStyle SelectionBackgroundStyle
		{
			get { return selectionBackgroundStyle; }
			set { selectionBackgroundStyle = value; Redraw(); }
		}

		public BackgroundStyle TodayBackgroundStyle
		{
			get { return todayBackgroundStyle; }
			set { todayBackgroundStyle = value; Redraw(); }
		}

		public Color SelectedDateBackgroundColor
		{
			get { return selectedDateBackgroundColor; }
			set { selectedDateBackgroundColor = value; Redraw(); }
		}

		public static DateTime FirstDayOfMonth(DateTime date)
		{
			return new DateTime(date.Year, date.Month, 1);
		}

		public static DateTime LastDayOfMonth(DateTime date)
		{
			return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
		}

		/// <summary>
		/// Picks a day, as a tap on it does: sets SelectedDate and raises DateSelected. Days
		/// outside MinDate..MaxDate are ignored.
		/// </summary>
		public void NotifyDateSelected(DateTime date)
		{
			date = date.Date;
			if (date < minDate || date > maxDate)
				return;
			SelectedDate = date;
			DateSelected?.Invoke(this, date);
		}

		void Redraw()
		{
			if (monthLabel == null)
				return;
			var format = CultureInfo.CurrentCulture.DateTimeFormat;
			monthLabel.Text = displayedMonth.ToString("MMMM yyyy", CultureInfo.CurrentCulture);
			prevButton.IsVisible = showNavigationArrows;
			nextButton.IsVisible = showNavigationArrows;
			prevButton.IsEnabled = displayedMonth > FirstDayOfMonth(minDate);
			nextButton.IsEnabled = displayedMonth < FirstDayOfMonth(maxDate);

			int firstDay = (int)format.FirstDayOfWeek;
			for (int column = 0; column < DaysInWeek; column++)
				dayNameLabels[column].Text = format.ShortestDayNames[(firstDay + column) % DaysInWeek];

			int offset = ((int)displayedMonth.DayOfWeek - firstDay + DaysInWeek) % DaysInWeek;
			int daysInMonth = DateTime.DaysInMonth(displayedMonth.Year, displayedMonth.Month);
			for (int i = 0; i < dayButtons.Length; i++)
			{
				var button = dayButtons[i];
				int day = i - offset + 1;
				if (day < 1 || day > daysInMonth)
				{
					button.IsVisible = false;
					continue;
				}
				var date = displayedMonth.AddDays(day - 1);
				dayDates[i] = date;
				button.IsVisible = true;
				button.Text = day.ToString(CultureInfo.CurrentCulture);
				button.StyleId = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				button.IsEnabled = date >= minDate && date <= maxDate;

				bool selected = selectedDate == date;
				bool today = date == DateTime.Today;
				var style = selected ? selectionBackgroundStyle : todayBackgroundStyle;
				button.BackgroundColor = selected && style == BackgroundStyle.CircleFill ? selectedDateBackgroundColor : Color.Transparent;
				button.BorderColor = selected ? selectedDateBackgroundColor : Color.Gray;
				button.BorderWidth = (selected || today) && style == BackgroundStyle.CircleOutline ? 1 : 0;
				button.CornerRadius = selected || today ? 20 : 0;
			}
		}
	}
}
