/*
 * Defines the string names of service controllers and of the actions each one accepts. Controllers
 * lists the controller names. Controller has one nested class per controller holding that
 * controller's action names. Each nested class shares its name with a Controllers constant, though
 * TeeTime differs in case from TEETIME. Every value is the same text as its member name. Since
 * these are const, their values are copied into calling code at compile time.
 */
namespace MibeTecServiceProxy
{
	/// <summary>
	/// Flat list of controller names, one per nested class of Controller below.
	/// </summary>
	public static class Controllers
	{
		public const string CUSTOMER = "customer";
		public const string DEVICE = "device";
		public const string FACILITY = "facility";
		public const string MESSAGES = "messages";
		public const string TEETIME = "teetime";
		public const string RESERVATION = "reservation";

	}

	public static class Controller
	{
		/// <summary>
		/// Most of these actions need a signed-in customer, whose CustomerKeyInfo is held by the
		/// iProxy that calls them.
		/// </summary>
		public static class CUSTOMER
		{
			// Customer
			public const string GetMibeTecBalance = "GetMibeTecBalance";
			/// <summary>
			/// Lists the payment sources that ReloadCreditCard and CheckoutReloadOrder then take.
			/// </summary>
			public const string GetReloadPaymentOptions = "GetReloadPaymentOptions";
			// - perform a MibeTec Reaload via credit card
			public const string ReloadCreditCard = "ReloadCreditCard";
			// - login
			public const string Login = "Login";
			public const string ResetCustomerPassword = "ResetCustomerPassword";
			public const string GetCustomerInfo = "GetCustomerInfo";
			public const string UpdateCustomer = "UpdateCustomer";
			public const string UpdateCustomerPassword = "UpdateCustomerPassword";

			public const string GetBuddyList = "GetBuddyList";
			public const string AddBuddy = "AddBuddy";
			/// <summary>
			/// The misspelling is part of the string value itself, so correcting the text changes
			/// the action name.
			/// </summary>
			public const string UpdateBuddyNickename = "UpdateBuddyNickename";
			public const string DeleteBuddy = "DeleteBuddy";
			public const string Payment = "Payment";
			public const string Gift = "Gift";
			public const string SaveCreditCard = "SaveCreditCard";


			public const string GetPurchases = "GetPurchases";
			public const string GetTransactions = "GetTransactions";
			public const string GetMemberPrograms = "GetMemberPrograms";

			public const string SendFeedback = "SendFeedback";
			public const string GetRewardsInfo = "GetRewardsInfo";
			public const string CreateAccount = "CreateAccount";

			public const string GetExpiringMibeTecBalances = "GetExpiringMibeTecBalances";
			/// <summary>
			/// These four run as one order flow: BuildReloadOrder creates a pending order, and the
			/// promo and checkout actions each take that order's OrderId.
			/// </summary>
			public const string BuildReloadOrder = "BuildReloadOrder";
			public const string AddReloadPromo = "AddReloadPromo";
			public const string RemoveReloadPromo = "RemoveReloadPromo";
			public const string CheckoutReloadOrder = "CheckoutReloadOrder";
		}

		public static class DEVICE
		{
			/// <summary>
			/// Its inputs are the device id, manufacturer, model, OS version and push notification
			/// id, as listed in iProxy.RegisterDevice.
			/// </summary>
			public const string Register = "Register";
		}

		public static class FACILITY
		{
			public const string GetWeather = "GetWeather";
			public const string GetFacilityInfo = "GetFacilityInfo";

			public const string GetMibeTecOptions = "GetMibeTecOptions";
			public const string GetGiftIncentiveAmount = "GetGiftIncentiveAmount";
			public const string GetReloadInfo = "GetReloadInfo";
			public const string GetCollectedByList = "GetCollectedByList";

			public const string GetFacilityAssets = "GetFacilityAssets";
		}

		public static class MESSAGES
		{
			public const string GetMessages = "GetMessages";
			public const string UpdateReadMessages = "UpdateReadMessages";
		}

		public static class RESERVATION
		{
			/// <summary>
			/// Each of these takes a ReservationId, which comes from the pending reservation
			/// returned by TeeTime.HoldTeeTime.
			/// </summary>
			public const string AddPromoCode = "AddPromoCode";
			public const string RemovePromoCode = "RemovePromoCode";
			public const string AddRewardPromoCode = "AddRewardPromoCode";
			public const string Checkout = "Checkout";
			public const string ReleaseHold = "ReleaseHold";
			public const string Cancel = "Cancel";
			public const string GetReservations = "GetReservations";
			public const string GetReservationInfo = "GetReservationInfo";
			public const string GetAddOnProducts = "GetAddOnProducts";
			public const string AddOnProductUpdate = "AddOnProductUpdate";
		}

		public static class TeeTime
		{
			public const string GetTeeTimes = "GetTeeTimes";
			public const string GetTeeTimeDetail = "GetTeeTimeDetail";
			/// <summary>
			/// Lives under the tee-time controller but starts a pending reservation that the
			/// RESERVATION actions go on to change.
			/// </summary>
			public const string HoldTeeTime = "HoldTeeTime";
			public const string GetHotDeals = "GetHotDeals";
		}
	}
}
