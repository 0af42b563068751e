/*
 * Drives the app end to end through the shared AppFixture. Each test signs in as a new customer
 * and sets that customer's server-side balance, lots or status. It then taps and types on the
 * screen by style id or visible text. Each test checks both what the pages show and the
 * transactions recorded on the account. Two small helpers read an amount display and the message
 * of the open alert.
 */
using System;
using System.Globalization;
using System.Linq;
using ELMEREN.MibeTec.Models;
using MibeTec.Controls;
using MibeTec.Model;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Jobs 13-15, the wallet as a build that enables it: balance and history, pay, tip and
	/// reload, walked through the pages; then the wallet tab's buttons per customer status.
	/// </summary>
	[Collection("App")]
	public class WalletTests
	{
		readonly AppFixture app;

		public WalletTests(AppFixture app)
		{
			this.app = app;
		}

		decimal Shown(string name)
		{
			// Finds the AmountDisplay by name on the current screen and returns its amount.
			return app.Screen.Find<AmountDisplay>(name).Amount;
		}

		string Alert()
		{
			// Only meaningful while an alert is open, because the current dialog is cast to
			// AlertArguments.
			return ((AlertArguments)app.Screen.Dialog).Message;
		}

		[Fact]
		public void WalletShowsBalanceExpiringLotsAndHistoryNewestFirst()
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("Me");
			screen.Tap("MyTransactions");
			Assert.Contains("No Transactions", screen.Describe());
			screen.Back();

			var account = app.Customer();
			account.Loaded = 60;
			// Both requests go straight to the server, bypassing the pages, so the history gets a
			// payment of 10 followed by a tip of 3.
			app.Ask<PaymentConfirmationResponse>("customer", "Payment", new PaymentRequest { Amount = 10, Notes = "" });
			app.Ask<PaymentConfirmationResponse>("customer", "Payment", new PaymentRequest { TipAmount = 3, Notes = "" });
			account.Lots.Add(new MibeTecExpiringBalanceReponse { ExpirationDate = DateTime.Today.AddDays(30), Balance = 5 });

			screen.Tab("MibeTec");
			// The shown balance counts the expiring lot: 60 - 10 - 3 + 5 = 52.
			Assert.Equal(52m, Shown("AmountDisplay"));
			Assert.Equal(5m, Shown("ExpiringDisplay"));
			// History is listed newest first, so the tip made last is the top row.
			Assert.Equal("Tip", screen.RowTexts(1, "ListView")[0]);

			screen.Tap("stkExpiringBalance");
			Assert.IsType<ExpiringBalances>(screen.Page);
			// The lot's row shows its expiry date in the en-US general format.
			Assert.Equal(DateTime.Today.AddDays(30).ToString("g", new CultureInfo("en-US")), screen.RowTexts(1, "ListView")[0]);
			screen.Back();

			screen.Row(1, "ListView");
			Assert.IsType<Transactions>(screen.Page);
			Assert.Equal(new[] { "Tip", "Payment" }, new[] { 1, 2 }.Select(n => screen.RowTexts(n, "ListView")[0]));
			screen.Back();

			// A history that could not be read is not shown as an empty one.
			screen.Tab("Me");
			// The tap happens while the server cannot be reached, and the resulting error alert is
			// dismissed.
			app.Offline(() => screen.Tap("MyTransactions"));
			screen.Answer("OK");
			Assert.IsType<Transactions>(screen.Page);
			Assert.DoesNotContain("No Transactions", screen.Describe());
			screen.Back();
		}

		[Fact]
		public void PayFortyWithTwentyPercentTipDebitsFortyEight()
		{
			app.SignedInAsNew();
			app.Customer().Loaded = 100;
			var screen = app.Screen;
			screen.Tab("MibeTec");
			screen.Tap("PayButton");
			// Pay stays disabled until an amount is entered.
			Assert.False(screen.Find<Button>("PayButton").IsEnabled);
			screen.Type("Amount", "40");
			screen.Tap("20%");
			screen.Tap("PayButton");

			var confirmation = Assert.IsType<Confirmation>(screen.Page);
			Assert.Contains("PAID IN FULL", screen.Describe());
			var paid = (ConfirmationModel)confirmation.BindingContext;
			// 40 plus a 20% tip gives 8, for a total of 48.
			Assert.Equal((40m, 8m, 48m), (paid.AmountDue, paid.TipAmount, paid.Total));
			screen.Tap("CLOSE");

			Assert.IsType<MibeTecPage>(screen.Page);
			// 100 - 48 leaves 52.
			Assert.Equal(52m, Shown("AmountDisplay"));
			var last = app.Customer().Transactions.Last();
			Assert.Equal(("Payment", 40m, 8m), (last.Type, last.Amount, last.TipAmount));
		}

		[Fact]
		public void TypedTipOfThreeDebitsThree()
		{
			app.SignedInAsNew();
			app.Customer().Loaded = 25;
			var screen = app.Screen;
			screen.Tab("MibeTec");
			screen.Tap("TipButton");
			screen.Tap("$5");
			screen.Tap("Other");
			// Choosing Other drops the $5 amount, so Pay is disabled until an amount is typed.
			Assert.False(screen.Find<Button>("PayButton").IsEnabled);
			screen.Type("AmountDueEntry", "3");
			screen.Tap("PayButton");
			Assert.Equal("Tip Sent!", Alert());
			screen.Answer("OK");

			// 25 - 3 leaves 22.
			Assert.Equal(22m, Shown("AmountDisplay"));
			var last = app.Customer().Transactions.Last();
			Assert.Equal(("Tip", 0m, 3m), (last.Type, last.Amount, last.TipAmount));
		}

		/// <summary>
		/// Short on Pay, the player reloads with a new card and a typed promo and comes back to
		/// Pay, which now offers to pay.
		/// </summary>
		[Fact]
		public void ReloadFromPayWithCardAndPromoComesBackToPay()
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			screen.Tab("MibeTec");
			screen.Tap("PayButton");
			screen.Type("Amount", "40");
			// A new customer's balance is 0, so 40 cannot be paid and the short message shows.
			Assert.Contains("OOPS, YOU'RE SHORT ON MIBETEC", screen.Describe());
			screen.Tap("ReloadButton");
			Assert.Equal(0m, ((ReloadModel)screen.Page.BindingContext).FullBalance);
			Assert.False(screen.Find<Button>("NextButton").IsEnabled);
			Assert.Contains("label: $110.00\nlabel: for $100.00\nlabel: Expiring Bonus\n", screen.Describe());
			screen.Tap("$110.00");
			screen.Tap("NextButton");

			var checkout = Assert.IsType<ReloadCheckout>(screen.Page);
			screen.Tap("ReloadButton");
			// Reloading without a card is refused with an alert.
			Assert.Equal("Please add a credit card", Alert());
			screen.Answer("OK");
			screen.Tap("Add Credit Card");
			screen.TypeCard();
			Assert.Contains("label: Visa", screen.Describe());
			screen.Tap("AddButton");
			screen.Tap("stkAddPromo");
			screen.Type("Promo Code", "BONUS10");
			screen.Tap("SaveButton");

			var order = checkout.myModel;
			// The new balance sums the rows above it, 100 + 10 + 5 + 10 = 125, while only the 100
			// is charged.
			Assert.Equal(new[] { "Reload Amount 100.00", "Reload Bonus 10.00", "Initial Load Bonus 5.00", "BONUS10 10.00", "New Balance 125.00" }, order.MibeTecAmounts.Select(a => a.Name + " " + a.Amount.ToString("0.00")));
			Assert.Equal(100m, order.TotalAmount);
			Assert.Contains("4111********1111", screen.Describe());
			screen.Tap("ReloadButton");
			Assert.Equal("Reload Complete!", Alert());
			screen.Answer("OK");

			Assert.IsType<Pay>(screen.Page);
			Assert.True(screen.Find<Button>("PayButton").IsEnabled);
			var account = app.Customer();
			// The account's balance is the loaded amount plus every lot.
			Assert.Equal(125m, account.Loaded + account.Lots.Sum(l => l.Balance));
			Assert.Equal("Reload", account.Transactions.Last().Type);
		}

		[Theory]
		[InlineData(MibeTecBalanceCustomerStatus.Active, "PayButton ReloadButton TipButton GiveButton")]
		[InlineData(MibeTecBalanceCustomerStatus.Suspended, "ReloadButton")]
		[InlineData(MibeTecBalanceCustomerStatus.PendingClosed, "PayButton TipButton GiveButton")]
		[InlineData(MibeTecBalanceCustomerStatus.Closed, "")]
		public void WalletButtonsFollowTheStatus(MibeTecBalanceCustomerStatus status, string buttons)
		{
			app.SignedInAsNew();
			app.Customer().Status = status;
			var screen = app.Screen;
			screen.Tab("MibeTec");

			// Style ids of every view on the wallet page, used to see which buttons appear.
			var shown = screen.Views.Select(v => v.StyleId).ToList();
			// Filtering a fixed list of names keeps the joined string in the same order whatever
			// order the views come in.
			Assert.Equal(buttons, string.Join(" ", new[] { "PayButton", "ReloadButton", "TipButton", "GiveButton" }.Where(shown.Contains)));
			// The closed message appears only for a closed account.
			Assert.Equal(status == MibeTecBalanceCustomerStatus.Closed, screen.Describe().Contains("You Account is Closed"));
		}
	}
}
