/*
 * Drives the app through the shared fixture's Screen as a player would, tapping and typing by
 * StyleId or label, then checks the page shown, the open alert, and what the in-process server
 * holds through app.Ask. Each test first brings the app to a known start with SignedOut or
 * SignedInAsNew, whose password is secret1. Every sign-up uses a unique address, so no test
 * depends on another's accounts. Restart ends and starts the app again to check what the session
 * keeps across launches.
 */
using System;
using ELMEREN.MibeTec.Models;
using MibeTec.Controls;
using MibeTec.Model;
using MibeTecServiceProxy;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Jobs 2-6: create an account with a card, sign in (kept across a restart), reset a
	/// forgotten password, sign out (also on error 35), change the password; and the rules they
	/// rest on: the session's store and the card number's grouping.
	/// </summary>
	[Collection("App")]
	public class AccountTests
	{
		readonly AppFixture app;

		public AccountTests(AppFixture app)
		{
			this.app = app;
		}

		/// <summary>
		/// A new start of the app after the phone ended its process: the activity stops, then is
		/// created again with a new App, while the app's statics start afresh.
		/// </summary>
		void Restart()
		{
			var screen = app.Screen;
			screen.Activity.PerformPause();
			screen.Activity.PerformStop();
			screen.Run(() =>
			{
				// Drops the activity's subscriptions to alert and action-sheet signals before it
				// starts again, as the end of a process would leave none.
				MessagingCenter.Unsubscribe<Page, AlertArguments>(screen.Activity, Page.AlertSignalName);
				MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(screen.Activity, Page.ActionSheetSignalName);
			});
			screen.Start(() =>
			{
				// Global and Session are replaced before the new App starts, as a fresh process
				// would have them, so any customer seen afterwards must have been read back from
				// the persisted settings.
				Global.Instance = new Global();
				Session.MySession = new Session();
			});
		}

		/// <summary>
		/// The open alert's message; the alert is answered with button.
		/// </summary>
		string AlertAnswered(string button = "OK")
		{
			// The test fails here when no alert is open. Title and message are read before the
			// answer and joined as "Title: Message", the form the InlineData messages are written
			// in, e.g. "Error: Email or Password Invalid".
			var alert = Assert.IsType<AlertArguments>(app.Screen.Dialog);
			app.Screen.Answer(button);
			return alert.Title + ": " + alert.Message;
		}

		LoginResponse Login(string email, string password)
		{
			// Goes straight to the server, not through the app's screens, to learn which password
			// it now accepts.
			return app.Ask<LoginResponse>("customer", "Login", new LoginRequest { EmailAddress = email, Password = password });
		}

		[Fact]
		public void SignUpWithACardSavesTheCardAndLandsOnHome()
		{
			app.SignedOut();
			var screen = app.Screen;
			screen.Tap("SignUpButton");
			screen.Type("First Name", "Card");
			screen.Type("Last Name", "Holder");
			// Guid "N" gives 32 hex digits without dashes, so every run creates a new address.
			screen.Type("Email Address", "card." + Guid.NewGuid().ToString("N") + "@example.com");
			screen.Type("Password", "secret1");
			screen.Tap("NextButton");
			screen.TypeCard();
			screen.Tap("CompleteButton");

			Assert.IsType<Home>(screen.Page);
			var customer = app.Ask<CustomerInfoResponse>("customer", "GetCustomerInfo", new GetCustomerInfoRequest()).Customer;
			var card = Assert.IsType<PaymentSourceCreditCard>(customer.PaymentSource);
			// The server gives the card back masked, with only its first four and last four digits
			// shown.
			Assert.Equal("4111********1111", card.SourceInfo.MaskedFirstLastFour);
		}

		[Theory]
		[InlineData("", "Error: Validation Error\r\nPassword Required")]
		[InlineData("secret1", "Error: Email address already in use")]
		public void SignUpShowsWhatStopsIt(string password, string message)
		{
			var used = app.SignedInAsNew();
			app.SignedOut();
			var screen = app.Screen;
			screen.Tap("SignUpButton");
			screen.Type("First Name", "Pat");
			screen.Type("Last Name", "Golfer");
			// The empty-password case uses an unused address, so the missing password is the only
			// fault. The other case gives the used address in upper case, which must still count
			// as taken.
			screen.Type("Email Address", password == "" ? "new." + used : used.ToUpperInvariant());
			screen.Type("Password", password);
			screen.Tap("NextButton");

			Assert.Equal(message, AlertAnswered());
			Assert.IsType<AccountSignUp>(screen.Page);
		}

		[Fact]
		public void SignInLandsOnHomeAndARestartOpensTheTabsDirectly()
		{
			var email = app.SignedInAsNew();
			app.SignedOut();
			var screen = app.Screen;
			screen.Tap("SignInButton");
			screen.Type("Email", email);
			screen.Type("Password", "secret1");
			screen.Tap("SignInButton");
			Assert.IsType<Home>(screen.Page);

			// After the restart, Home shows without a new sign-in, and the kept customer id must
			// equal the one the server returns for the same login.
			Restart();
			Assert.IsType<Home>(screen.Page);
			Assert.IsType<TabMain>(App.CurrentApp.MainPage);
			Assert.Equal(Login(email, "secret1").CustomerGuid, Session.MySession.CustomerInfo.CustomerId);
			screen.Tab("Me");
			Assert.Contains(email, screen.Describe());
		}

		[Theory]
		[InlineData("", "Error: Validation Error\r\nPassword Required")]
		[InlineData("wrong1", "Error: Email or Password Invalid")]
		public void SignInShowsWhatStopsIt(string password, string message)
		{
			var email = app.SignedInAsNew();
			app.SignedOut();
			var screen = app.Screen;
			screen.Tap("SignInButton");
			screen.Type("Email", email);
			screen.Type("Password", password);
			screen.Tap("SignInButton");

			Assert.Equal(message, AlertAnswered());
			Assert.IsType<SignIn>(screen.Page);
			Assert.False(App.CurrentApp.IsSignedIn);
		}

		[Theory]
		[InlineData("known", "Email Sent: Your reset password email has been sent.", "Ok")]
		[InlineData("", "Email Address: Enter your email address so we can send you a reset email.", "Ok")]
		[InlineData("nobody@example.com", "Error: Customer Doesn't Exist", "OK")]
		public void ForgotPasswordSendsTheResetOrSaysWhy(string email, string message, string button)
		{
			var known = app.SignedInAsNew();
			app.SignedOut();
			var screen = app.Screen;
			screen.Tap("SignInButton");
			screen.Type("Email", email == "known" ? known : email);
			// The reset is asked for with whatever the Email field holds. Its alerts label their
			// button differently, Ok or OK, so the button to press comes with each case.
			screen.Tap("lblForgotPassword");

			Assert.Equal(message, AlertAnswered(button));
			Assert.IsType<SignIn>(screen.Page);
		}

		[Fact]
		public void SignOutOpensAccountSetupAlsoAtTheNextStart()
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("Me");
			screen.Tap("Sign Out");
			Assert.IsType<AccountSetup>(screen.Page);

			// CustomerInfo being null after the restart shows that sign-out cleared the persisted
			// customer, not only the page.
			Restart();
			Assert.IsType<AccountSetup>(screen.Page);
			Assert.Null(Session.MySession.CustomerInfo);
		}

		[Fact]
		public void ATokenTheServerNoLongerKnowsSignsOut()
		{
			var email = app.SignedInAsNew();
			var customer = Session.MySession.CustomerInfo;
			// As after the server restarted: the kept token is one it never gave out.
			app.Screen.Run(() => Session.MySession.CustomerInfo = new CustomerKeyInfo { CustomerId = customer.CustomerId, EmailAddress = email, AuthenticationToken = "forgotten-token" });

			// On start the app uses the kept token; this one is unknown to the server, so the app
			// must end signed out on AccountSetup with no alert left open.
			Restart();
			Assert.IsType<AccountSetup>(app.Screen.Page);
			Assert.Null(app.Screen.Dialog);
			Assert.False(App.CurrentApp.IsSignedIn);
		}

		[Fact]
		public void ChangePasswordRefusesAWrongCurrentOneThenChangesIt()
		{
			var email = app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("Me");
			screen.Tap("ChangePassword");
			screen.Type("CurrentPassword", "wrong1");
			screen.Type("NewPassword", "secret2");
			screen.Tap("ChangeButton");
			Assert.Equal("Error: Invalid Password", AlertAnswered());
			// The failed attempt leaves the page with its fields as typed, so NewPassword still
			// holds secret2 and only the current password is typed again.
			screen.Type("CurrentPassword", "secret1");
			screen.Tap("ChangeButton");

			Assert.IsType<Profile>(screen.Page);
			// An error number of 0 means the login succeeded; the old password must now give
			// AuthenticationError.
			Assert.Equal(0, Login(email, "secret2").Error.Number);
			Assert.Equal(Error.AuthenticationError, Login(email, "secret1").Error);
		}

		/// <summary>
		/// A customer kept by an older version in Application.Properties is read from there when
		/// the settings hold none, and moved into the settings.
		/// </summary>
		[Fact]
		public void SessionFallsBackToApplicationPropertiesAndMovesTheCustomerToTheSettings()
		{
			var settings = CrossSettings.Current;
			// The kept customer is saved here and written back in finally, so later tests keep
			// whoever is signed in.
			var kept = settings.GetValueOrDefault("CustomerInfo", "", null);
			var older = new CustomerKeyInfo { CustomerId = Guid.NewGuid(), EmailAddress = "older@example.com", AuthenticationToken = "older-token" };
			try
			{
				var read = app.Screen.Run(() =>
				{
					// Emptying the settings entry forces Session to fall back to
					// Application.Properties. The property is removed before the second Session is
					// made, so that Session can only have found the customer in the settings it
					// was moved to.
					settings.AddOrUpdateValue("CustomerInfo", "", null);
					Application.Current.Properties["CustomerInfo"] = WebJson.JsonSerialize(older);
					var first = new Session().CustomerInfo;
					Application.Current.Properties.Remove("CustomerInfo");
					return new[] { first, new Session().CustomerInfo };
				});
				Assert.All(read, c => Assert.Equal(older.CustomerId, c.CustomerId));
				// The token is checked as well, so the whole customer must have moved, not just
				// its id.
				Assert.Equal(older.AuthenticationToken, read[1].AuthenticationToken);
			}
			finally
			{
				settings.AddOrUpdateValue("CustomerInfo", kept, null);
				app.Screen.Run(() => Application.Current.Properties.Remove("CustomerInfo"));
			}
		}

		[Theory]
		[InlineData("4111111111111111", "4111 1111 1111 1111")]
		[InlineData("378282246310005", "3782 822463 10005")]
		public void CardNumberIsGroupedAsItsTypeIsWritten(string digits, string shown)
		{
			var text = app.Screen.Run(() =>
			{
				var entry = new CreditCardEntry { BindingContext = new CreditCardEntryModel() };
				var number = entry.FindByName<Entry>("CCNumber");
				// Digits are appended one at a time, as typing does, so the entry regroups after
				// each change: 16-digit Visa as 4-4-4-4, 15-digit Amex as 4-6-5.
				foreach (var digit in digits)
					number.Text += digit;
				return number.Text;
			});
			Assert.Equal(shown, text);
		}
	}
}
