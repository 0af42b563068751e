using System.Collections.Generic;
using System.Linq;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// The rules the booking (job 10) rests on in the app's view models: group sizes and totals
	/// on the details, what checkout offers and allows, add-on quantities, reward options. In the
	/// App collection because the models read the session, which needs the running app.
	/// </summary>
	[Collection("App")]
	public class BookingModelTests
	{
		public BookingModelTests(AppFixture app)
		{
		}

		static PendingReservationResponse Pending(decimal dueOnline, List<PromoCodeCustomerData> applied = null)
		{
			return new PendingReservationResponse {
				Amenities = new List<string>(), StartTimes = new List<StartTime>(), AmountDueOnline = dueOnline, TotalAmount = dueOnline,
				AdjustmentsByDisplayGroup = new List<AdjustmentData>(), AdjustmentsByPromoCode = new List<PromoCodeAdjustment>(), AddOnAdjustmentsWithBreakout = new List<AddOnAdjustment>(),
				PromoCodes = new List<PromoCodeData> { new PromoCodeData { Id = 1, Code = "SPRING10", IsDisplayable = true } },
				PromoCodeCustomers = applied ?? new List<PromoCodeCustomerData>(),
				RewardPrograms = new List<RewardProgramRedeem> { new RewardProgramRedeem { Balance = 50, Promotions = new List<RewardPromoRedeem>() } },
			};
		}

		static MibeTecBalanceResponse Balance(decimal total)
		{
			return new MibeTecBalanceResponse { Balances = new MibeTecBalances { TotalBalance = total } };
		}

		/// <summary>
		/// Without a chosen size the detail picks the arbitrary size, else the largest offered of
		/// four or fewer; a size already chosen stays.
		/// </summary>
		[Theory]
		[InlineData(0, null, 3)]
		[InlineData(0, 6, 6)]
		[InlineData(2, null, 2)]
		public void DetailsOfferTheFittingSizesAndTotalPerPlayer(int chosen, int? arbitrary, int players)
		{
			var model = new TeeTimeDetailModel { NumberOfPlayers = chosen };
			model.UpdateModel(new TeeTimeDetailResponse {
				FirstTeeTimeGroupSize = TeeTimeAllowedSizes.One | TeeTimeAllowedSizes.Two | TeeTimeAllowedSizes.Three, MaxGroupSize = 7, ArbitrarySize = arbitrary,
				EffectivePrice = 49, DisplayAdjustments = new List<TeeTimesAdjustmentDetail> { new TeeTimesAdjustmentDetail { Name = "Cart Fee", Amount = 15 }, new TeeTimesAdjustmentDetail { Name = "Online Booking Fee", Amount = 1.5m } },
				Amenities = new List<string>(), StartTimes = new List<StartTime>(),
			});

			Assert.Equal(players, model.NumberOfPlayers);
			Assert.Equal(new[] { "1", "2", "3", "5", "6", "7" }, model.PlayerButtons.Select(b => b.ButtonText));
			Assert.Equal(new[] { players.ToString() }, model.PlayerButtons.Where(b => b.Selected).Select(b => b.ButtonText));
			Assert.Equal(65.5m, model.Total);
		}

		/// <summary>
		/// With no size of four or fewer offered none is chosen; a refresh whose adjustments
		/// change at the same price shows the new total.
		/// </summary>
		[Fact]
		public void DetailsWithOnlyLargeGroupsChooseNoneAndRefreshTheirTotal()
		{
			var model = new TeeTimeDetailModel();
			var detail = new TeeTimeDetailResponse {
				MaxGroupSize = 6, EffectivePrice = 49, DisplayAdjustments = new List<TeeTimesAdjustmentDetail> { new TeeTimesAdjustmentDetail { Name = "Cart Fee", Amount = 15 } },
				Amenities = new List<string>(), StartTimes = new List<StartTime>(),
			};
			model.UpdateModel(detail);
			Assert.Equal(0, model.NumberOfPlayers);
			Assert.Equal(new[] { "5", "6" }, model.PlayerButtons.Select(b => b.ButtonText));

			var raised = new List<string>();
			model.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
			detail.DisplayAdjustments[0].Amount = 20;
			model.UpdateModel(detail);
			Assert.Contains("Total", raised);
			Assert.Equal(69m, model.Total);
		}

		/// <summary>
		/// The balance is chosen when the wallet takes reservations, something is due online and
		/// the balance is above zero; reserving by balance needs it to cover the amount due.
		/// </summary>
		[Theory]
		[InlineData(true, 45.5, 0, false, true)]
		[InlineData(true, 45.5, 20, true, false)]
		[InlineData(true, 45.5, 45.5, true, true)]
		[InlineData(false, 45.5, 100, false, true)]
		[InlineData(true, 0, 100, false, true)]
		public void CheckoutPaysByBalanceOnlyWhenAllowedAndEnough(bool walletForReservations, decimal dueOnline, decimal balance, bool usingMibeTec, bool canReserve)
		{
			var model = new TeeTimeCheckoutModel { MibeTecEnabledForReservation = walletForReservations };
			model.UpdateModel(Pending(dueOnline), Balance(balance));

			Assert.Equal((usingMibeTec, canReserve), (model.UsingMibeTec, model.CanReserve));
			Assert.Equal(usingMibeTec && !canReserve, model.UsingMibeTec && model.NotEnoughMibeTec);
			model.UsingCreditCard = true;
			Assert.True(model.CanReserve);
		}

		/// <summary>
		/// One promo and one reward at a time: an applied code without a reward program hides
		/// the promo button, one with a program hides the rewards button, and each is shown.
		/// </summary>
		[Theory]
		[InlineData(null, true, true, null, null)]
		[InlineData(false, false, true, "GOLF5", null)]
		[InlineData(true, true, false, null, "PC5")]
		public void CheckoutOffersPromoAndRewardUntilOneIsApplied(bool? reward, bool showPromoButton, bool showRewardsButton, string promo, string redeemed)
		{
			var applied = reward == null ? null : new List<PromoCodeCustomerData> { new PromoCodeCustomerData { Id = 7, PromoCodeCode = reward.Value ? "PC5" : "GOLF5", PromoCodeRewardProgramId = reward.Value ? 1 : (int?)null } };
			var model = new TeeTimeCheckoutModel();
			model.UpdateModel(Pending(45.5m, applied), Balance(0));

			Assert.Equal((showPromoButton, showRewardsButton), (model.ShowPromoButton, model.ShowRewardsButton));
			Assert.Equal((promo, redeemed), (model.SelectedPromo?.PromoCode, model.SelectedReward?.PromoCode));
			Assert.Equal((promo != null, redeemed != null), (model.ShowSelectedPromo, model.ShowSelectedReward));
		}

		/// <summary>
		/// Plus first selects, then counts up to the maximum; minus counts down to the minimum,
		/// then deselects; an unselected product costs nothing.
		/// </summary>
		[Theory]
		[InlineData(false, 1, true, true, 1, 6, true)]
		[InlineData(true, 2, true, true, 3, 18, false)]
		[InlineData(true, 3, true, true, 3, 18, false)]
		[InlineData(true, 2, false, true, 1, 6, true)]
		[InlineData(true, 1, false, false, 1, 0, true)]
		public void AddOnQuantityStaysWithinItsBounds(bool selected, int quantity, bool plus, bool nowSelected, int nowQuantity, decimal total, bool plusEnabled)
		{
			var product = new AddOnsProduct { EffectivePrice = 6, MinQuantity = 1, MaxQuantity = 3, Quantity = quantity, Selected = selected };
			if (plus)
				product.OnPlusClicked();
			else
				product.OnMinusClicked();

			Assert.Equal((nowSelected, nowQuantity, total, plusEnabled), (product.Selected, product.Quantity, product.TotalPrice, product.PlusEnabled));
		}

		[Fact]
		public void RewardsCostingMoreThanTheirProgramsBalanceAreDisabled()
		{
			var model = new TeeTimeRedeemRewardModel();
			var resv = Pending(45.5m);
			resv.RewardPrograms = new List<RewardProgramRedeem> {
				new RewardProgramRedeem { Balance = 50, Promotions = new List<RewardPromoRedeem> { new RewardPromoRedeem { Id = 101, Cost = 50 }, new RewardPromoRedeem { Id = 102, Cost = 200 } } },
				new RewardProgramRedeem { Balance = 0, Promotions = new List<RewardPromoRedeem> { new RewardPromoRedeem { Id = 201, Cost = 1 } } },
			};
			model.UpdateModel(resv);

			Assert.Equal(new[] { (101, false, "White"), (102, true, "#FF999999"), (201, true, "#FF999999") }, model.RewardPromos.Select(r => (r.Id, r.IsDisabled, r.TextColor)));
		}
	}
}
