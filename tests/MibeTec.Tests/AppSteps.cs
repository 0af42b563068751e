using System;
using ELMEREN.MibeTec.Models;
using MibeTecServer;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// What the player does outside the pages, and the server's side of it, for tests of several areas.
	/// </summary>
	public static class AppSteps
	{
		/// <summary>
		/// The server's account of the customer signed in on the app, to read or change behind
		/// the app's back: the app's cached answers are dropped, as if they had aged out.
		/// </summary>
		public static Account Customer(this AppFixture app)
		{
			Global.Instance.ServiceProxy.ClearCache();
			var customer = Session.MySession.CustomerInfo;
			app.State.Authenticate(new GetMibeTecBalanceRequest { CustomerID = customer.CustomerId, AuthentificationToken = customer.AuthenticationToken }, out var account);
			return account;
		}

		/// <summary>
		/// Books the slot for the signed-in player as the booking pages do: hold, card, checkout by
		/// card.
		/// </summary>
		public static CheckoutResponse Book(this AppFixture app, SearchTeeTime slot, int players)
		{
			app.Ask<SaveCreditCardResponse>("customer", "SaveCreditCard", new SaveCreditCardRequest { Number = "4111111111111111", FirstName = "Pat", LastName = "Golfer", ExpMonth = 12, ExpYear = DateTime.Today.Year + 2, PostalCode = "97401" });
			var hold = app.Ask<PendingReservationResponse>("teetime", "HoldTeeTime", new HoldTeeTimeRequest { TeeDateTime = slot.TeeDateTime, TeeTimeId = slot.TeeTimeId, CourseId = slot.CourseId, GroupSize = players, PriceColumnId = slot.ValidPrices[0].PriceColumnId });
			var booking = app.Ask<CheckoutResponse>("reservation", "Checkout", new CheckoutRequest { ReservationId = hold.ReservationId, UsingMibeTec = false });
			Assert.Equal(0, booking.Error.Number);
			return booking;
		}

		/// <summary>
		/// Types a card good for three more years into the card form on screen.
		/// </summary>
		public static void TypeCard(this Xamarin.Forms.Platform.Android.Screen screen, string number = "4111111111111111")
		{
			screen.Type("CCNumber", number);
			screen.Type("ExpMonth", "12");
			screen.Type("ExpYear", (DateTime.Today.Year % 100 + 3).ToString());
			screen.Type("PostalCode", "97401");
		}

		/// <summary>
		/// The player leaves the app and comes back to it; the app then drops what it had cached.
		/// </summary>
		public static void LeaveAndReturn(this AppFixture app)
		{
			var activity = app.Screen.Activity;
			activity.PerformPause();
			activity.PerformStop();
			activity.PerformRestart();
			activity.PerformStart();
			activity.PerformResume();
			app.Screen.WaitIdle();
		}

		/// <summary>
		/// Takes step with no server to reach and the app's cached answers aged out; the app
		/// then shows its alert of a failed call.
		/// </summary>
		public static void Offline(this AppFixture app, Action step)
		{
			Global.Instance.ServiceProxy.ClearCache();
			try
			{
				Environment.SetEnvironmentVariable("MIBETEC_SERVER_URL", "http://127.0.0.1:9");
				step();
			}
			finally
			{
				_ = app.Screen;
			}
		}
	}
}
