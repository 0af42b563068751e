/*
 * Tests giving balance to a buddy, once end to end through the pages and once through the
 * GiveCashModel and SelectBuddyModel view models on their own. The page test signs up two players
 * in the shared app fixture and loads the giver's balance with direct server calls. It then drives
 * Give, Select Buddy and Add Buddy on screen. Finally it checks both balances and the receiver's
 * transaction on the server. The model tests only set properties on new models and read what they
 * derive.
 */
using System;
using System.Linq;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Job 16: a player gives part of the balance to a buddy, picking or adding the buddy on the
	/// way.
	/// </summary>
	[Collection("App")]
	public class GiftTests
	{
		readonly AppFixture app;

		public GiftTests(AppFixture app)
		{
			this.app = app;
		}

		/// <summary>
		/// Loads the signed-in player's balance as Reload and ReloadCheckout do: the card, the
		/// order for the product of that price, its checkout; the app forgets the balance it
		/// read, as after its own reload.
		/// </summary>
		void Reload(decimal price)
		{
			// The card is saved and checked first, because the reload order below takes its
			// payment source from it.
			Assert.Equal(0, app.Ask<SaveCreditCardResponse>("customer", "SaveCreditCard", new SaveCreditCardRequest { Number = "4111111111111111", ExpMonth = 12, ExpYear = DateTime.Today.Year + 2, FirstName = "Pat", LastName = "Golfer", PostalCode = "97401" }).Error.Number);
			var info = app.Ask<ReloadInfoResponse>("facility", "GetReloadInfo", new GetReloadInfoRequest());
			// Single fails unless exactly one offered reload amount has this price, so Reload(50)
			// needs one 50 entry in the facility's list.
			var order = app.Ask<PendingReloadOrderResponse>("customer", "BuildReloadOrder", new BuildReloadOrderRequest { Amount = info.ReloadAmounts.Single(a => a.Price == price) });
			// The order's payment source is cast to the card type, so this cast fails if the order
			// comes back paid by anything else.
			var checkout = app.Ask<ResponseBase>("customer", "CheckoutReloadOrder", new CheckoutReloadRequest { OrderId = order.OrderId, CreditCardPaymentSource = (PaymentSourceCreditCard)order.PaymentSource });
			Assert.Equal(0, checkout.Error.Number);
			// Only the cached balance answers are dropped here, unlike Customer and Offline in
			// AppSteps, which clear the whole cache.
			app.Screen.Run(() => Global.Instance.ServiceProxy.ClearCache<MibeTecBalanceResponse>());
		}

		[Fact]
		public void GiftReachesTheBuddyPickedOnSelectBuddy()
		{
			// Bud signs up first, so Pat, signed up second, is the player on screen and the giver.
			// Bud's email is reused to add him as a buddy and to sign in as him at the end.
			var budEmail = app.SignedInAsNew("Bud", "Friend");
			var patEmail = app.SignedInAsNew("Pat", "Golfer");
			Reload(50);
			var screen = app.Screen;

			screen.Tap("GiveButton");
			Assert.Contains("AVAILABLE MIBETEC BALANCE", screen.Describe());
			Assert.Contains("* Expiring balances cannot be gifted", screen.Describe());
			// With no buddies yet, Select goes straight to Add Buddy. The first buddy added, Sam,
			// is not a signed-up player.
			screen.Tap("BuddySelect");
			Assert.IsType<AddBuddy>(screen.Page);
			screen.Type("email", "sam@example.com");
			screen.Type("first name", "Sam");
			screen.Tap("AddButton");
			// Once a buddy exists, Select shows the list with an Add New entry instead.
			screen.Tap("BuddySelect");
			screen.Tap("Add New");
			screen.Type("email", budEmail);
			screen.Type("first name", "Bud");
			screen.Type("nick name", "Buddy");
			screen.Tap("AddButton");
			// Row 2 is Bud, after Sam. Its texts are nickname, first name and email.
			Assert.Equal(new[] { "Buddy", "Bud", budEmail }, screen.RowTexts(2));
			screen.Row(2);
			Assert.Contains(budEmail, screen.Describe());
			screen.Type("AmountText", "20");
			screen.Type("type in your message", "Enjoy");
			screen.Tap("NextButton");

			var confirm = Assert.IsType<GiveCashConfirm>(screen.Page);
			var model = (GiveCashConfirmModel)confirm.BindingContext;
			// Sending 20 gives the buddy 22. GiftTo joins the nickname and the email in
			// parentheses.
			Assert.Equal((20m, 22m, "Buddy(" + budEmail + ")", patEmail, "Enjoy"), (model.SendAmount, model.GetAmount, model.GiftTo, model.GiftFrom, model.Message));
			// A second tap while the gift is on its way sends nothing more.
			var send = screen.Find<Xamarin.Forms.Button>("SendNowButton");
			screen.Run(() => { send.SendClicked(); send.SendClicked(); });
			Assert.Contains("MibeTec has been sent!", screen.Describe());
			screen.Answer("OK");
			Assert.IsType<Home>(screen.Page);

			Assert.Equal(35m, app.Ask<MibeTecBalanceResponse>("customer", "GetMibeTecBalance", new GetMibeTecBalanceRequest()).Balances.TotalBalance);
			// This signs in as Bud on the server only, with the password the test expects
			// SignedInAsNew to have set. The screen stays Pat's.
			var login = app.Ask<LoginResponse>("customer", "Login", new LoginRequest { EmailAddress = budEmail, Password = "secret1" });
			Assert.Equal(22m, app.Ask<MibeTecBalanceResponse>("customer", "GetMibeTecBalance", new GetMibeTecBalanceRequest { CustomerID = login.CustomerGuid, AuthentificationToken = login.AuthentificationToken }).Balances.TotalBalance);
			// MaxCount 1 lets Single hold, and that one transaction must be the gift Pat sent.
			var received = app.Ask<TransactionInfoResponse>("customer", "GetTransactions", new GetTransactionsRequest { MaxCount = 1, CustomerID = login.CustomerGuid, AuthentificationToken = login.AuthentificationToken }).Transactions.Single();
			Assert.Equal(("Gift Received", 22m, "Enjoy"), (received.Type, received.Amount, received.GiftMessage));
		}

		/// <summary>
		/// Against a balance of 50: amounts up to 50 show Next, and 50.01 swaps Next for the reload
		/// button while staying complete. A non-number or an empty buddy makes the gift incomplete
		/// without hiding Next.
		/// </summary>
		[Theory]
		[InlineData("20", "Bud", true, true)]
		[InlineData("50", "Bud", true, true)]
		[InlineData("50.01", "Bud", true, false)]
		[InlineData("abc", "Bud", false, true)]
		[InlineData("20", "", false, true)]
		public void NextNeedsAnAmountAndABuddyAndIsShownWithinTheBalance(string amount, string buddy, bool complete, bool next)
		{
			var model = new GiveCashModel { MibeTecDisplayName = "MibeTec", AccountBalance = 50m, AmountText = amount, BuddyNickName = buddy };

			Assert.Equal((complete, next, !next), (model.IsComplete, model.NextButtonVisible, model.ReloadButtonIsVisible));
			Assert.Equal("OOPS, YOU'RE SHORT ON MIBETEC", model.OutOfCashMessage);
		}

		[Fact]
		public void ClearingTheAmountAfterABuddyMakesTheGiftIncomplete()
		{
			// The buddy is set before the amount, so the second check shows that a later change to
			// the amount still updates IsComplete.
			var model = new GiveCashModel { BuddyNickName = "Bud", AmountText = "20" };
			Assert.True(model.IsComplete);

			model.AmountText = "";
			Assert.False(model.IsComplete);
		}

		[Fact]
		public void SelectBuddyListsTheGivenBuddiesInPlaceOfTheOldOnes()
		{
			var model = new SelectBuddyModel();
			model.UpdateBuddies(new[] { new BuddyInfo { Id = 1, NickName = "Old" } });

			// A second call replaces the first list rather than adding to it, and each BuddyInfo's
			// Id lands in ID.
			model.UpdateBuddies(new[] { new BuddyInfo { Id = 7, NickName = "Buddy", FirstName = "Bud", LastName = "Friend", EmailAddress = "bud@example.com" } });
			var buddy = Assert.Single(model.Buddies);
			Assert.Equal((7, "Buddy", "Bud", "Friend", "bud@example.com"), (buddy.ID, buddy.NickName, buddy.FirstName, buddy.LastName, buddy.EmailAddress));
		}
	}
}
