/*
 * Drives the Me tab through the app's screen driver and then reads the server back through app.Ask
 * on the "customer" service, so each test checks both what the page shows and what was saved. The
 * screen tests sign up a fresh account first. Some also put a card on file or book a tee time
 * directly on the server, so the page under test has data to show. The last two tests call
 * ProfileModel and CreditCardEntryModel without any page.
 */
using System;
using System.Linq;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Jobs 17-19 on the Me tab: the profile and its edits, the card on file, rewards and
	/// memberships, feedback.
	/// </summary>
	[Collection("App")]
	public class MeTests
	{
		/// <summary>
		/// Shared fixture of the "App" collection. Its screen and server state carry over between
		/// tests, which is why screen tests end with Back.
		/// </summary>
		readonly AppFixture app;

		public MeTests(AppFixture app)
		{
			this.app = app;
		}

		/// <summary>
		/// Puts a card on file straight through the server, without the payment pages. The expiry
		/// is two years after the current year so it is never expired. The tests here ignore the
		/// response.
		/// </summary>
		SaveCreditCardResponse SaveCard(string number)
		{
			return app.Ask<SaveCreditCardResponse>("customer", "SaveCreditCard", new SaveCreditCardRequest { Number = number, ExpMonth = 12, ExpYear = DateTime.Today.Year + 2, FirstName = "Pat", LastName = "Golfer", PostalCode = "97401" });
		}

		CustomerInfo Customer()
		{
			return app.Ask<CustomerInfoResponse>("customer", "GetCustomerInfo", new GetCustomerInfoRequest()).Customer;
		}

		[Fact]
		public void EditedProfileShowsOnProfileAndOnTheNextEdit()
		{
			var email = app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("Me");
			// The Me tab shows the signed-up name and the email that SignedInAsNew returned.
			Assert.Contains("Pat Golfer", screen.Describe());
			Assert.Contains(email, screen.Describe());

			screen.Tap("EditProfile");
			screen.Type("FIRST NAME", "Patricia");
			screen.Type("POSTAL CODE", "97405");
			screen.Tap("SaveButton");
			// A successful save returns to Profile, and the changed first name shows there at
			// once.
			Assert.IsType<Profile>(screen.Page);
			Assert.Contains("Patricia Golfer", screen.Describe());
			screen.Tap("EditProfile");
			// Describe prints a field as its label, a newline, then entry: and the quoted text.
			// Reopening the editor must refill it with the saved values, not blank or old ones.
			Assert.Contains("FIRST NAME\nentry: \"Patricia\"", screen.Describe());
			Assert.Contains("POSTAL CODE\nentry: \"97405\"", screen.Describe());
			Assert.Equal(("Patricia", "97405"), (Customer().FirstName, Customer().PostalCode));
			screen.Back();
		}

		[Fact]
		public void EditProfileStaysOpenWhenItCannotSave()
		{
			// The first sign-up only creates an account whose email becomes taken. The second
			// sign-up is the current customer.
			var taken = app.SignedInAsNew("Bud", "Friend");
			var email = app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("Me");
			// Opening the editor offline raises an alert, which the next line dismisses. Saving
			// then fails and the editor must stay open.
			app.Offline(() => screen.Tap("EditProfile"));
			screen.Answer("OK");
			screen.Tap("SaveButton");
			Assert.IsType<EditProfile>(screen.Page);
			screen.Back();

			screen.Tap("EditProfile");
			screen.Type("EMAIL", taken);
			screen.Tap("SaveButton");
			// Typing the other account's email makes the server refuse with CustomerAlreadyExists.
			// That description reaches the dialog unchanged.
			Assert.Equal(Error.CustomerAlreadyExists.Description, ((Xamarin.Forms.Internals.AlertArguments)screen.Dialog).Message);
			screen.Answer("OK");
			Assert.IsType<EditProfile>(screen.Page);
			// The refused save left the server's email as it was.
			Assert.Equal(email, Customer().EmailAddress);
			screen.Back();
		}

		[Fact]
		public void NewCardReplacesTheOneOnFile()
		{
			app.SignedInAsNew();
			SaveCard("4111111111111111");
			var screen = app.Screen;
			screen.Tab("Me");
			screen.Tap("EditPayment");
			// A card on file is masked as its first four digits, eight asterisks and its last
			// four.
			Assert.Contains("4111********1111", screen.Describe());

			screen.Tap("stkAddCard");
			screen.Tap("AddButton");
			// An empty number is refused in the app with this message before anything is saved.
			Assert.Contains("Credit Card Number Required", screen.Describe());
			screen.Answer("OK");
			screen.TypeCard("1234567890123456");
			screen.Tap("AddButton");
			// Sixteen digits with an unknown prefix fail the card-type check that
			// CardTypeFollowsTheLeadingDigits covers for "1234".
			Assert.Contains("Could not determine card type", screen.Describe());
			screen.Answer("OK");
			// Type replaces the text left by TypeCard, so only the MasterCard number is submitted.
			screen.Type("CCNumber", "5555555555554444");
			screen.Tap("AddButton");

			Assert.IsType<EditPayment>(screen.Page);
			Assert.Contains("5555********4444", screen.Describe());
			var card = ((PaymentSourceCreditCard)Customer().PaymentSource).SourceInfo;
			// The server now holds the new card, masked the same way and typed as MasterCard, in
			// place of the Visa.
			Assert.Equal(("5555********4444", CreditCardType.MasterCard), (card.MaskedFirstLastFour, card.Type));
			screen.Back();
		}

		[Fact]
		public void RewardsShowThePointsOfABookingAndMembershipsThePrograms()
		{
			app.SignedInAsNew();
			SaveCard("4111111111111111");
			// Books tomorrow's first tee time for one player at its first price, then pays by card
			// (UsingMibeTec false). Error number 0 shows the checkout went through, so the booking
			// earned points.
			var time = app.Ask<TeeTimesResponse>("teetime", "GetTeeTimes", new GetTeeTimesRequest { TeeDate = DateTime.Today.AddDays(1) }).TeeTimes.First();
			var hold = app.Ask<PendingReservationResponse>("teetime", "HoldTeeTime", new HoldTeeTimeRequest { TeeDateTime = time.TeeDateTime, TeeTimeId = time.TeeTimeId, CourseId = time.CourseId, GroupSize = 1, PriceColumnId = time.ValidPrices[0].PriceColumnId });
			Assert.Equal(0, app.Ask<CheckoutResponse>("reservation", "Checkout", new CheckoutRequest { ReservationId = hold.ReservationId, UsingMibeTec = false }).Error.Number);
			var program = app.Ask<RewardsInfoResponse>("customer", "GetRewardsInfo", new GetRewardsInfoRequest()).Programs[0];
			// Single requires exactly one transaction whose description starts with "Tee time",
			// the one from this booking.
			var earned = program.RewardTransactions.Single(t => t.Description.StartsWith("Tee time"));
			var screen = app.Screen;
			screen.Tab("Me");

			screen.Tap("MyRewards");
			var shown = screen.Describe();
			Assert.Contains(program.Name, shown);
			// The balance has to appear as a whole label line, hence the prefix and the trailing
			// newline.
			Assert.Contains("label: " + program.Balance + "\n", shown);
			Assert.Contains("Earned | " + earned.Amount + " | " + earned.Description, shown);
			screen.Back();
			screen.Tap("MyMemberships");
			// Takes the first text of rows 1 and 2 of the memberships list and expects the two
			// programs in this order.
			Assert.Equal(new[] { "Players Club", "Frequent Golfer" }, new[] { 1, 2 }.Select(n => screen.RowTexts(n)[0]));
			screen.Back();
		}

		[Fact]
		public void FeedbackReachesTheServer()
		{
			var email = app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("Me");
			screen.Tap("Feedback");
			screen.Type("edtFeedback", "Love the hot deals");
			screen.Tap("sndButton");
			Assert.Contains("Your Feedback Has Been Sent", screen.Describe());
			screen.Answer("OK");

			Assert.IsType<Profile>(screen.Page);
			// The server state keeps each feedback text. This one must end with the sender's
			// email, a colon and the typed text.
			Assert.Contains(app.State.Feedback, f => f.EndsWith(email + ": Love the hot deals"));
		}

		[Fact]
		public void ProfileValuesComeFromTheCustomerAndKeepTheWalletSwitch()
		{
			var model = new ProfileModel { HasMibeTec = false, CurrentCard = "4111********1111" };
			model.SetValues(new CustomerInfo { FirstName = "Pat", LastName = null, EmailAddress = "pat@example.com", Birthday = new Birthday { Month = 7, Day = 0, Year = 1980 } });

			// With a null last name, FullName is the first name plus a trailing space. Missing
			// last name, postal code and phone become empty strings. CurrentCard is cleared to ""
			// even though it was set before.
			Assert.Equal(("Pat ", "", "", "", ""), (model.FullName, model.LastName, model.PostalCode, model.Phone, model.CurrentCard));
			// A day of 0 becomes null, while month and year pass through.
			Assert.Equal(((int?)7, (int?)null, (int?)1980), (model.BirthdayMonth, model.BirthdayDay, model.BirthdayYear));
			// SetValues leaves HasMibeTec as it was.
			Assert.False(model.HasMibeTec);
		}

		[Theory]
		[InlineData("4111", CardTypes.Visa)]
		[InlineData("5500", CardTypes.MasterCard)]
		[InlineData("3700", CardTypes.AMEX)]
		[InlineData("6011", CardTypes.Discover)]
		[InlineData("1234", CardTypes.None)]
		public void CardTypeFollowsTheLeadingDigits(string start, CardTypes type)
		{
			// Only the leading digits are given, so the type is decided from the prefix alone.
			// "1234" matches no card type.
			Assert.Equal(type, new CreditCardEntryModel().TryGetCardType(start));
		}
	}
}
