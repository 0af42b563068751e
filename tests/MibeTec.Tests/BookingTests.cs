using System;
using System.Linq;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Job 10: booking a tee time through the pages, from the Tee Times list to the confirmation,
	/// and the hold each step keeps or releases. Each test books on a day of its own.
	/// </summary>
	[Collection("App")]
	public class BookingTests
	{
		readonly AppFixture app;

		public BookingTests(AppFixture app)
		{
			this.app = app;
		}

		/// <summary>
		/// Signs a new player up and holds the North Course's 7:00 on day for players at price,
		/// leaving the app on the add-ons page.
		/// </summary>
		void HoldSevenOClock(DateTime day, string price, string players)
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("Tee Times");
			screen.Tap("TeeDateLabel");
			screen.Date(day);
			screen.Row(1);
			screen.Answer(price);
			screen.Tap(players);
			screen.Tap("ContinueButton");
			Assert.IsType<TeeTimeAddOns>(screen.Page);
		}

		/// <summary>
		/// The open places of the North Course's slot at time, as the Tee Times list shows them.
		/// </summary>
		string Places(DateTime time)
		{
			var times = app.Ask<TeeTimesResponse>("teetime", "GetTeeTimes", new GetTeeTimesRequest { TeeDate = time.Date });
			return times.TeeTimes.FirstOrDefault(t => t.CourseName == "North Course" && t.TeeDateTime == time)?.GroupSize;
		}

		[Fact]
		public void SixPlayersWithAnAddOnAndAPromoPaidByCardAreReserved()
		{
			var day = DateTime.Today.AddDays(9);
			HoldSevenOClock(day, "18 Holes $49.00", "6");
			var screen = app.Screen;
			screen.Row(1, "productsListView", "+");
			screen.Row(1, "productsListView", "+");
			screen.Tap("ContinueButton");
			screen.Tap("stkAddPromo");
			screen.Row(1, "promoListView");
			screen.Tap("stkPayAddCard");
			screen.TypeCard();
			screen.Tap("AddButton");
			screen.Tap("switchTeeTimePolicyConfirmed");
			screen.Tap("ReserveButton");

			Assert.IsType<ReservationConfirmation>(screen.Page);
			Assert.Equal("(2 Players)", screen.RowTexts(2, "listTime")[1]);
			// 6 x $49 greens, 6 x ($15 + $1.50), SPRING10 10 % of the greens, 2 x $6 range balls.
			Assert.Equal(new[] { "SPRING10", "-$29.40" }, screen.RowTexts(3, "listAdjustments"));
			Assert.Equal(new[] { "ELMEREN HILLS GC", "$375.60" }, screen.RowTexts(1, "listCreditCardMerchantAdjustments"));
			var reservation = Assert.Single(app.Ask<ReservationResponse>("reservation", "GetReservations", new GetReservationsRequest()).Reservations);
			Assert.Equal((day.AddHours(7), 6, 375.60m), (reservation.TeeTimeTeeDateTime, reservation.NumberOfPlayers, reservation.TotalAmount));
			screen.Tap("CloseButton");
		}

		/// <summary>
		/// The hardware back key on checkout hands the reservation back to the add-ons page,
		/// which still holds it; the add-ons' own back arrow then releases it.
		/// </summary>
		[Fact]
		public void BackFromCheckoutKeepsTheHoldForTheAddOnsWhoseBackReleasesIt()
		{
			var day = DateTime.Today.AddDays(10);
			HoldSevenOClock(day, "9 Holes $29.00", "2");
			var screen = app.Screen;
			screen.Tap("ContinueButton");
			screen.Back();

			Assert.IsType<TeeTimeAddOns>(screen.Page);
			Assert.Equal("1-2", Places(day.AddHours(7)));
			screen.Tap("NavBar");
			Assert.IsType<TeeTimeDetails>(screen.Page);
			Assert.Equal("1-4", Places(day.AddHours(7)));
		}

		/// <summary>
		/// A hold that is gone behind the app's back: redeeming a reward and going on from the
		/// add-ons show the server's error and leave each page usable.
		/// </summary>
		[Fact]
		public void AHoldThatIsGoneShowsItsErrorOnRewardsAndAddOns()
		{
			var day = DateTime.Today.AddDays(12);
			HoldSevenOClock(day, "9 Holes $29.00", "2");
			var screen = app.Screen;
			var hold = ((TeeTimeAddOns)screen.Page).resvResponse.ReservationId;
			screen.Tap("ContinueButton");
			screen.Tap("stkAddRewards");
			app.Ask<ResponseBase>("reservation", "ReleaseHold", new ReleaseHoldRequest { ReservationId = hold });

			screen.Row(1, "promoListView");
			Assert.Equal(Error.ReservationNotPending.Description, Assert.IsType<Xamarin.Forms.Internals.AlertArguments>(screen.Dialog).Message);
			screen.Answer("OK");
			Assert.IsType<TeeTimeRedeemRewards>(screen.Page);
			Assert.DoesNotContain("busy", screen.Describe());
			screen.Back();
			screen.Back();

			screen.Tap("ContinueButton");
			Assert.Equal(Error.ReservationNotPending.Description, Assert.IsType<Xamarin.Forms.Internals.AlertArguments>(screen.Dialog).Message);
			screen.Answer("OK");
			Assert.IsType<TeeTimeAddOns>(screen.Page);
			Assert.DoesNotContain("busy", screen.Describe());
			screen.Tap("NavBar");
		}

		[Fact]
		public void AnEmptyOrUnknownPromoCodeShowsTheErrorAndAddsNone()
		{
			var day = DateTime.Today.AddDays(11);
			HoldSevenOClock(day, "9 Holes $29.00", "1");
			var screen = app.Screen;
			screen.Tap("ContinueButton");
			screen.Tap("stkAddPromo");
			foreach (var code in new[] { "", "NOPE" })
			{
				screen.Type("Promo Code", code);
				screen.Tap("SaveButton");
				Assert.Equal("Invalid promo code entered", Assert.IsType<Xamarin.Forms.Internals.AlertArguments>(screen.Dialog).Message);
				screen.Answer("OK");
			}
			screen.Back();

			Assert.IsType<TeeTimeCheckout>(screen.Page);
			Assert.True(screen.Find<StackLayout>("stkAddPromo").IsVisible);
		}
	}
}
