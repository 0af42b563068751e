/*
 * Covers the reservations list, the confirmation page and cancelling. Bookings are made through
 * app.Book on the server, and the result is then read through both the screen and app.Ask.
 * FreeSlot picks a fully open North Course slot a given number of days ahead. Each test uses a
 * different day, so bookings from earlier tests in the shared server state do not use up the slot.
 * The last two tests build a CheckoutResponse by hand and check the confirmation page and its
 * model without a server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Jobs 11 and 12: the player's reservations, one reservation's confirmation, and cancelling
	/// it. Bookings are made through the server as the booking pages make them.
	/// </summary>
	[Collection("App")]
	public class ReservationsTests
	{
		/// <summary>
		/// Fixed en-US formats for dates and currency, so expected strings do not depend on the
		/// machine's culture.
		/// </summary>
		static readonly CultureInfo us = new CultureInfo("en-US");
		readonly AppFixture app;

		public ReservationsTests(AppFixture app)
		{
			this.app = app;
		}

		[Fact]
		public void ReservationsListThenDetail()
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("Me");
			screen.Tap("MyReservations");
			Assert.Contains("No Reservations", screen.Describe());
			screen.Back();

			// The first booking takes two places, so that slot is no longer "1-4". The second
			// FreeSlot(3) therefore returns a later slot that day.
			var first = app.Book(FreeSlot(3), 2);
			var second = app.Book(FreeSlot(3), 3);
			app.LeaveAndReturn();
			screen.Tap("MyReservations");
			// A row alternates captions and values, so the odd indexes are the values: the date in
			// "g" format, the player count and the total in currency.
			Assert.Equal(new[] { first.TeeTimeTeeDateTime.ToString("g", us), "2", first.TotalAmount.ToString("c", us) }, screen.RowTexts(1).Where((t, i) => i % 2 == 1));
			screen.Row(2);

			Assert.IsType<ReservationConfirmation>(screen.Page);
			var shown = screen.Describe();
			// The page uses "h:mm" for the hour, while the email checked below uses "hh:mm".
			Assert.Contains("label: " + second.TeeTimeTeeDateTime.ToString("ddd, MMM d, yyyy h:mm tt", us), shown);
			Assert.Contains("label: " + second.CourseName, shown);
			Assert.Contains("label: NUMBER OF PLAYERS\nlabel: 3\n", shown);
			Assert.Contains("label: Grand Total\nlabel: " + second.TotalAmount.ToString("c", us) + "\n", shown);
			Assert.Contains("label: Players Club", shown);
			Assert.Contains("button CancelButton", shown);

			screen.Tap("ShareButton");
			screen.Answer("Email");
			// Choosing Email fires an intent, and its extras carry the subject and body that are
			// checked here.
			var mail = screen.Intents.Last().Extras;
			Assert.Equal(second.CourseName + " Tee Time", mail.GetString(Android.Content.Intent.ExtraSubject));
			Assert.Contains(second.TeeTimeTeeDateTime.ToString("ddd, MMM d, yyyy hh:mm tt", us), mail.GetString(Android.Content.Intent.ExtraText));
			screen.Back();
			// Two Backs, from the confirmation to the list and from the list to Me.
			screen.Back();
		}

		[Fact]
		public void CancelFreesThePlaces()
		{
			app.SignedInAsNew();
			var slot = FreeSlot(4);
			app.Book(slot, 2);
			app.LeaveAndReturn();
			var screen = app.Screen;
			screen.Tap("lblBookings");
			screen.Tap("stkBooking");
			screen.Row(1);

			screen.Tap("CancelButton");
			// Answering No leaves the page open, and the server still holds the booking.
			screen.Answer("No");
			Assert.IsType<ReservationConfirmation>(screen.Page);
			Assert.Single(Reservations());

			screen.Tap("CancelButton");
			screen.Answer("Yes");
			Assert.Equal("Reservation Cancelled", ((AlertArguments)screen.Dialog).Title);
			screen.Answer("OK");
			Assert.IsType<Home>(screen.Page);
			Assert.Empty(Reservations());
			// After the cancel, the slot's group size is back to "1-4", so both places were
			// returned.
			Assert.Equal("1-4", TeeSheet(slot.TeeDateTime.Date).Single(t => t.TeeTimeId == slot.TeeTimeId).GroupSize);
			screen.Tap("stkBooking");
			Assert.Contains("No Reservations", screen.Describe());
			screen.Back();
		}

		[Fact]
		public void CancelRefusedShowsTheServersMessage()
		{
			app.SignedInAsNew();
			var booking = app.Book(FreeSlot(5), 1);
			app.LeaveAndReturn();
			var screen = app.Screen;
			screen.Tab("Me");
			screen.Tap("MyReservations");
			screen.Row(1);
			// The booking is cancelled on the server first. The app's own cancel is then refused
			// with ReservationNotComplete.
			app.Ask<ResponseBase>("reservation", "Cancel", new CancelReservationRequest { ReservationId = booking.Id });

			screen.Tap("CancelButton");
			screen.Answer("Yes");
			var alert = (AlertArguments)screen.Dialog;
			Assert.Equal(Error.ReservationNotComplete.Description, alert.Message);
			screen.Answer("OK");
			Assert.IsType<ReservationConfirmation>(screen.Page);
			screen.Back();
			screen.Back();
		}

		[Fact]
		public void ReservationsOfflineShowTheErrorAndStayOnTheList()
		{
			app.SignedInAsNew();
			app.Book(FreeSlot(6), 1);
			var screen = app.Screen;
			screen.Tab("Me");
			app.LeaveAndReturn();
			screen.Tap("MyReservations");
			// Opening a booking offline shows an Error alert and keeps the list. No busy indicator
			// may be left showing.
			app.Offline(() => screen.Row(1));
			Assert.Equal("Error", ((AlertArguments)screen.Dialog).Title);
			screen.Answer("OK");
			Assert.IsType<Reservations>(screen.Page);
			Assert.DoesNotContain("busy", screen.Describe());
			screen.Back();

			app.Offline(() => screen.Tap("MyReservations"));
			Assert.Equal("Error", ((AlertArguments)screen.Dialog).Title);
			screen.Answer("OK");
			Assert.IsType<Reservations>(screen.Page);
			// Opening the list offline leaves it empty, with no row 1.
			Assert.DoesNotContain("row 1", screen.Describe());
			screen.Back();
		}

		[Theory]
		[InlineData(-1, false, false)]
		[InlineData(24, false, true)]
		[InlineData(24, true, false)]
		public void CancelOnlyForAFutureBookingOpenedFromTheList(int hoursAhead, bool fromCheckout, bool cancelShown)
		{
			var booking = Booking(DateTime.Now.AddHours(hoursAhead));
			// Cancel shows only for a booking 24 hours ahead that was opened from the list. A
			// booking an hour in the past hides it, and so does opening from checkout.
			Assert.Equal(cancelShown, app.Screen.Run(() => new ReservationConfirmation(booking, fromCheckout).FindByName<Button>("CancelButton").IsVisible));
		}

		[Fact]
		public void ShareTexts()
		{
			var texts = app.Screen.Run(() =>
			{
				var m = new ReservationConfirmationModel();
				m.UpdateModel(Booking(new DateTime(2026, 6, 14, 7, 30, 0)));
				// Shows the two share formats: a short text line with "@", a two-digit year and no
				// space before AM, and an email body with HTML line breaks.
				return new[] { m.TextContent, m.EmailContent };
			});
			Assert.Equal(new[] { "Golf @ North Course 06/14/26 07:30AM", "Golf at North Course<br />\r\n Sun, Jun 14, 2026 07:30 AM<br />" }, texts);
		}

		/// <summary>
		/// Every list is set empty rather than null, so the page and model have collections to
		/// read. Amounts keep their default values.
		/// </summary>
		static CheckoutResponse Booking(DateTime time)
		{
			return new CheckoutResponse
			{
				CourseName = "North Course", TeeTimeTeeDateTime = time, NumberOfPlayers = 2, Amenities = new List<string>(), AdjustmentsByDisplayGroup = new List<AdjustmentData>(),
				AdjustmentsByPromoCode = new List<PromoCodeAdjustment>(), AddOnAdjustmentsWithBreakout = new List<AddOnAdjustment>(), CreditCardMerchantAdjustments = new List<TeeTimesMerchantAdjustment>(),
				MibeTecMerchantAdjustments = new List<TeeTimesMerchantAdjustment>(), RewardPrograms = new List<ReservationRewardProgram>(), StartTimes = new List<StartTime>()
			};
		}

		List<SearchTeeTime> TeeSheet(DateTime day)
		{
			return app.Ask<TeeTimesResponse>("teetime", "GetTeeTimes", new GetTeeTimesRequest { TeeDate = day }).TeeTimes;
		}

		/// <summary>
		/// The first North Course tee time, days ahead, with all its places free.
		/// </summary>
		SearchTeeTime FreeSlot(int days)
		{
			// First throws if that day has no fully open North Course slot.
			return TeeSheet(DateTime.Today.AddDays(days)).First(t => t.CourseId == 1 && t.GroupSize == "1-4");
		}

		List<ReservationSummary> Reservations()
		{
			// The signed-in customer's reservations as the server holds them.
			return app.Ask<ReservationResponse>("reservation", "GetReservations", new GetReservationsRequest()).Reservations;
		}
	}
}
