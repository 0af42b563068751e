/*
 * Tests the Tee Times page by moving its date with the arrows and the date picker. After each
 * move, Lists compares what the page shows with the server's tee sheet for that date. Shown reads
 * the list's items on the UI thread, and PrevDayShown checks whether the back arrow exists. One
 * test calls TeeTimesModel directly to check the date rules and the lowest-price display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;
using Xamarin.Forms;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Job 9: the Tee Times tab lists a date's tee times; the arrows and the date picker change the
	/// date, never to a past one.
	/// </summary>
	[Collection("App")]
	public class TeeTimesTests
	{
		/// <summary>
		/// Fixed en-US formats, so the expected date and price strings do not depend on the
		/// machine's culture.
		/// </summary>
		static readonly CultureInfo us = new CultureInfo("en-US");
		readonly AppFixture app;

		public TeeTimesTests(AppFixture app)
		{
			this.app = app;
		}

		[Fact]
		public void BrowseTeeTimesByDate()
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			var today = DateTime.Today;

			// The more-times link on Home opens the page on today's date.
			screen.Tap("lblMoreTimes");
			Assert.IsType<TeeTimes>(screen.Page);
			Lists(today);
			// Today is the earliest date allowed, so the previous-day arrow is absent.
			Assert.False(PrevDayShown());

			screen.Tap("NextDay");
			Lists(today.AddDays(1));
			Assert.True(PrevDayShown());
			screen.Tap("PrevDay");
			Lists(today);
			Assert.False(PrevDayShown());

			screen.Tap("TeeDateLabel");
			screen.Date(today.AddDays(7));
			Lists(today.AddDays(7));

			screen.Tap("TeeDateLabel");
			screen.Date(today.AddDays(-1));
			// A past date leaves the calendar open, as the single CalendarView shows. Cancel then
			// keeps the date a week ahead.
			Assert.Single(screen.Views.OfType<XLabs.Forms.Controls.CalendarView>());
			screen.Tap("Cancel");
			Lists(today.AddDays(7));
		}

		[Fact]
		public void ServerErrorClearsTheList()
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("Tee Times");
			screen.Tap("NextDay");
			var page = (TeeTimes)screen.Page;

			// The server refuses a past date.
			screen.Run(() => { _ = page.GetTeeTimes(DateTime.Today.AddDays(-1)); });

			Assert.Empty(Shown());
			// The list is cleared, but the header still shows tomorrow rather than the refused
			// date.
			Assert.Contains(DateTime.Today.AddDays(1).ToString("ddd, MMM dd, yyyy", us), screen.Describe());
		}

		[Fact]
		public void TeeDateIsTodayOrLaterAndTheLowestPriceShows()
		{
			var later = DateTime.Today.AddDays(2);
			var model = new TeeTimesModel();
			Assert.Equal(DateTime.Today, model.TeeDate);

			model.UpdateTeeTimes(later, new TeeTimesResponse { TeeTimes = new List<SearchTeeTime> { new SearchTeeTime {
				TeeDateTime = later.AddHours(8), CourseName = "North Course", GroupSize = "1-3", ValidPrices = new List<SearchTeeTimePrice> {
					new SearchTeeTimePrice { PriceColumnName = "18 Holes", EffectivePrice = 49m }, new SearchTeeTimePrice { PriceColumnName = "9 Holes", EffectivePrice = 29m } } } } });
			var teeTime = Assert.Single(model.TeeTimes);
			Assert.Equal(later, model.TeeDate);
			Assert.Equal("1-3", teeTime.Players);
			// The lowest of the prices is shown: of 49 and 29, 29 in local currency. A model with
			// no prices shows "".
			Assert.Equal(29m.ToString("c"), teeTime.Price);
			Assert.Equal("", new TeeTimeModel().Price);

			model.TeeDate = DateTime.Today.AddDays(-1);
			// A past date is ignored, and the tee times already loaded stay.
			Assert.Equal(later, model.TeeDate);
			Assert.Single(model.TeeTimes);

			model.ClearTeeTimes(DateTime.Today.AddDays(-1));
			Assert.Equal(later, model.TeeDate);
			// ClearTeeTimes empties the list even for a past date, but keeps the current date.
			Assert.Empty(model.TeeTimes);
		}

		/// <summary>
		/// The page shows day with as many tee times as the server has that day, the first as the
		/// server has it (time, players, lowest price, course).
		/// </summary>
		void Lists(DateTime day)
		{
			var times = app.Ask<TeeTimesResponse>("teetime", "GetTeeTimes", new GetTeeTimesRequest { TeeDate = day }).TeeTimes;
			Assert.Contains(day.ToString("ddd, MMM dd, yyyy", us), app.Screen.Describe());
			Assert.Equal(times.Count, Shown().Count);
			// With no tee times that day, only the date and the empty count are checked.
			if (times.Count > 0)
				Assert.Equal(new[] { times[0].TeeDateTime.ToString("t", us), times[0].GroupSize, times[0].ValidPrices.Min(p => p.EffectivePrice).ToString("c", us), times[0].CourseName },
					app.Screen.RowTexts(1, "ListView"));
		}

		List<TeeTimeModel> Shown()
		{
			var list = app.Screen.Find<ListView>("ListView");
			// The items are read on the UI thread, where the page updates them.
			return app.Screen.Run(() => ((IEnumerable)list.ItemsSource).Cast<TeeTimeModel>().ToList());
		}

		bool PrevDayShown()
		{
			// The arrow is not in the view tree at all when hidden, so looking for it by StyleId
			// is enough.
			return app.Screen.Views.Any(v => v.StyleId == "PrevDay");
		}
	}
}
