/*
 * Exercises the wallet models directly, with no pages. It checks how PayModel and TipModel turn a
 * typed amount and a tip into totals, button selection and a choice between paying and reloading.
 * It checks that ReloadModel keeps at most one reload amount selected, and how ReloadCheckoutModel
 * rebuilds its rows and promo flags from a pending order. The Pay and Tip helpers give each button
 * a link back to its model, which is how a tip button reaches the model's amounts.
 */
using System.Collections.Generic;
using System.Linq;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// The rules the wallet's pages rest on: Pay's tip buttons and totals, when Pay and Tip offer
	/// to pay or to reload, the reload selection and the reload checkout's rows.
	/// </summary>
	public class WalletRulesTests
	{
		static PayModel Pay(decimal balance)
		{
			var model = new PayModel { MibeTecDisplayName = "MibeTec", MibeTecShortName = "MibeTec", AccountBalance = balance };
			// The -1 button, at index 4, is the one that ends up selected when a typed tip matches
			// no percent.
			model.Buttons = new[] { 10, 15, 20, 25, -1 }.Select(p => new TipButtonModel { TipPercent = p, Model = model }).ToList();
			return model;
		}

		static TipModel Tip(decimal balance)
		{
			var model = new TipModel { MibeTecDisplayName = "MibeTec", MibeTecShortName = "MibeTec", AccountBalance = balance };
			model.Buttons = new[] { 2, 5, 10, -1 }.Select(a => new TipAmountButtonModel { TipAmount = a, Model = model }).ToList();
			return model;
		}

		[Fact]
		public void PayTipFollowsThePercentButtonsAndTypedTips()
		{
			var model = Pay(100);
			model.AmountText = "40";
			model.ProcessTip("20");
			// 20% of 40 gives a tip of 8 and a total of 48, and the tip text is shown with two
			// decimals.
			Assert.Equal((8m, 48m, "8.00", 20), (model.TipAmount, model.Total, model.TipText, model.SelectedPercent));
			Assert.True(model.Buttons[2].Selected);

			model.TipText = "6";
			// A typed tip of 6 on 40 is exactly 15%, so the 15% button becomes selected without
			// being tapped.
			Assert.Equal((15, 46m), (model.SelectedPercent, model.Total));

			model.TipText = "7";
			// A tip of 7 on 40 is 17.5%, which matches no button, so the selection falls to -1.
			Assert.Equal(-1, model.SelectedPercent);
			Assert.True(model.Buttons[4].Selected);

			// Processing -1 clears the tip, and the total drops back to the bare amount.
			model.ProcessTip("-1");
			Assert.Equal((0m, 40m), (model.TipAmount, model.Total));
		}

		/// <summary>
		/// A balance of 48 exactly covers 40 plus the 8 tip, while one cent less switches the page
		/// to offering a reload.
		/// </summary>
		[Theory]
		[InlineData(48, true)]
		[InlineData(47.99, false)]
		public void PayOffersReloadWhenAmountAndTipPassTheBalance(double balance, bool payable)
		{
			var model = Pay((decimal)balance);
			model.AmountText = "40";
			model.ProcessTip("20");
			Assert.Equal((payable, !payable), (model.PayButtonIsVisible, model.ReloadButtonIsVisible));
			Assert.Equal("OOPS, YOU'RE SHORT ON MIBETEC", model.OutOfCashMessage);
		}

		/// <summary>
		/// A balance of 5 covers the $5 tip exactly, while 4.99 falls one cent short.
		/// </summary>
		[Theory]
		[InlineData(5, true)]
		[InlineData(4.99, false)]
		public void TipOffersReloadWhenTheTipPassesTheBalance(double balance, bool payable)
		{
			var model = Tip((decimal)balance);
			model.ProcessTip("5");
			Assert.Equal((5m, "5.00", 5), (model.TipAmount, model.AmountText, model.SelectedAmount));
			Assert.Equal((payable, !payable), (model.PayButtonIsVisible, model.ReloadButtonIsVisible));
		}

		[Fact]
		public void ReloadNextFollowsTheOneSelectedAmount()
		{
			var model = new ReloadModel();
			var amounts = new[] { 25m, 50m, 100m }.Select(p => new Model.ReloadAmount(model) { Price = p, Amount = p }).ToList();
			model.ReloadAmounts.AddRange(amounts);

			amounts[0].IsSelected = true;
			Assert.True(model.NextEnabled);
			// Selecting a second amount clears the first, so only one amount is ever selected.
			amounts[2].IsSelected = true;
			Assert.Equal(new[] { false, false, true }, amounts.Select(a => a.IsSelected));
			Assert.Same(amounts[2], model.SelectedAmount);
			// Clearing the only selection leaves nothing chosen and disables Next.
			amounts[2].IsSelected = false;
			Assert.False(model.NextEnabled);
			Assert.Null(model.SelectedAmount);
		}

		/// <summary>
		/// An applied discount code: its row among the adjustments, the total after it, and the
		/// row to remove it; once removed, the rows are rebuilt and the Add Promo row is back.
		/// </summary>
		[Fact]
		public void ReloadCheckoutTotalsAndPromoRows()
		{
			var order = new PendingReloadOrderResponse
			{
				ReloadAmount = 100, ReloadBonus = 10, InitialBonusAmount = 5, NewBalance = 115,
				AdjustmentsByDisplayGroup = new List<AdjustmentData> { new AdjustmentData { Name = "Fee", Amount = 1.5m } },
				AdjustmentsByPromoCode = new List<PromoCodeAdjustment> { new PromoCodeAdjustment { PromoCodeCode = "RELOAD5", TotalAmount = -5 } },
				PromoCodeCustomers = new List<PromoCodeCustomerData> { new PromoCodeCustomerData { Id = 7, PromoCodeCode = "RELOAD5" } },
				PromoCodes = new List<PromoCodeData> { new PromoCodeData { Code = "RELOAD5" } },
			};
			var model = new ReloadCheckoutModel();
			model.UpdateModel(order);
			// The promo code's row comes before the display-group rows.
			Assert.Equal(new[] { "RELOAD5 -5", "Fee 1.5" }, model.Adjustments.Select(a => a.Name + " " + a.Amount));
			Assert.Equal(new[] { "Reload Amount", "Reload Bonus", "Initial Load Bonus", "New Balance" }, model.MibeTecAmounts.Select(a => a.Name));
			// The total adds the adjustments to the reload amount: 100 - 5 + 1.5 = 96.5.
			Assert.Equal(96.5m, model.TotalAmount);
			Assert.Equal((true, false, true, 7), (model.ShowPromo, model.ShowPromoButton, model.ShowSelectedPromo, model.SelectedPromo.Id));

			// Clearing both promo lists and updating again checks that the rows are rebuilt and
			// not appended to.
			order.AdjustmentsByPromoCode.Clear();
			order.PromoCodeCustomers.Clear();
			model.UpdateModel(order);
			// With the discount gone, the total is 100 + 1.5 = 101.5.
			Assert.Equal(101.5m, model.TotalAmount);
			Assert.Equal((true, true, false), (model.ShowPromo, model.ShowPromoButton, model.ShowSelectedPromo));
			Assert.Null(model.SelectedPromo);
		}
	}
}
