/*
 * Declares the client contract for the remote service. Its properties hold shared state: API info,
 * customer key, HTTP handler, device id, and two UI callbacks. Each async method, one per action
 * in Controller.cs, returns a Task of that action's response model. Several methods chain ids. The
 * methods after HoldTeeTime take a ReservationId, and the reload promo and checkout methods take
 * the OrderId produced by BuildReloadOrder. Reload stands as the single-call path beside that
 * order flow. Cacheable responses can be dropped all at once or one type at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using ELMEREN.MibeTec.Models;

namespace MibeTecServiceProxy
{
    /// <summary>
    /// Supplies the HttpMessageHandler that fits WebJson's handler parameter and the MessageHandler
    /// property below.
    /// </summary>
    public interface iModernHttpClientFactory
    {
        HttpMessageHandler GetMessageHandler();
    }

    public interface iProxy
    {
		IAPIInfo APIInfo { get; set; }
        /// <summary>
        /// Keys from the signed-in customer; the login and account methods return LoginResponse,
        /// the type such key data would come from.
        /// </summary>
        CustomerKeyInfo CustomerInfo { get; set; }

        HttpMessageHandler MessageHandler { get; set; }

        /// <summary>
        /// Takes three strings and returns a Task the caller awaits before carrying on.
        /// </summary>
        Func<string, string, string, Task> DisplayAlert { get; set; }
        /// <summary>
        /// Invoked with no arguments, so any sign-out handling lives in the assigned delegate.
        /// </summary>
        Action SignOutAction { get; set; }
        string DeviceId { get; set; }

        Task<AppMessagesResponse> GetMessages(int MaxCount);
        Task<ResponseBase> UpdateReadMessages(List<int> MessageIds);

        Task<FacilityInfoResponse> GetFacilityInfo();

        Task<DeviceRegisterResponse> RegisterDevice(string DeviceId, string Manufacturer, string Model, string OSVersion, string pushNotificationId);

        Task<WeatherResponse> GetWeather();

        Task<MibeTecBalanceResponse> GetMibeTecBalance();
        Task<MibeTecExpringBalancesResponse> GetExpiringMibeTecBalances();

        Task<FacilityAssetsResponse> GetFacilityAssets(int CurrentAssetsId);

        Task<HotDealsResponse> GetHotDeals();

        Task<TeeTimesResponse> GetTeeTimes(DateTime date);
        /// <summary>
        /// GroupSize is nullable here, but HoldTeeTime requires a group size.
        /// </summary>
        Task<TeeTimeDetailResponse> GetTeeTimeDetail(DateTime TeeDateTime, string TeeTimeId, int CourseId, int? GroupSize, string PriceColumnId);

        Task<MibeTecOptionsResponse> GetMibeTecOptions();
        Task<ReloadInfoResponse> GetReloadInfo();
        Task<ReloadPaymentSourcesResponse> GetReloadPaymentOptions();
        Task<CustomerInfoResponse> GetCustomerInfo();
        Task<RewardsInfoResponse> GetRewardsInfo();
        Task<MemberProgramsResponse> GetMemberPrograms();
        Task<PurchaseInfoResponse> GetPurchases(int MaxCount);
        Task<TransactionInfoResponse> GetTransactions(int MaxCount);
        Task<SendFeedbackResponse> SendFeedback(string Feedback);

        Task<PaymentConfirmationResponse> Payment(decimal Amount, decimal TipAmount, decimal? Latitude, decimal? Longitude, string Notes);
        /// <summary>
        /// A one-call reload that takes an amount and payment source directly, apart from the
        /// order-based flow below.
        /// </summary>
        Task<ReloadConfirmationResponse> Reload(ReloadAmount Amount, PaymentSource source, decimal? Latitude, decimal? Longitude);

		Task<PendingReloadOrderResponse> BuildReloadOrder(ReloadAmount Amount);
		Task<PendingReloadOrderResponse> AddReloadPromoCode(int OrderId, string PromoCode);
		Task<PendingReloadOrderResponse> RemoveReloadPromoCode(int OrderId, int ProductPromoCodeCustomerId);
		/// <summary>
		/// Finishes an order from BuildReloadOrder; the location values may be null.
		/// </summary>
		Task<ReloadConfirmationResponse> ReloadCheckout(int OrderId, PaymentSource source, decimal? Latitude, decimal? Longitude);

        Task<MibeTecGiftIncentiveResponse> GetGiftIncentiveAmount(decimal Amount);
        /// <summary>
        /// BuddyId is one of the buddies from GetBuddyList.
        /// </summary>
        Task<GiftCashConfirmationResponse> Gift(int BuddyId, decimal Amount, string Message);
            
        Task<LoginResponse> CreateAccount(string EmailAddress, string FirstName, string LastName, string Password);
        Task<ResponseBase> UpdateCustomer(ELMEREN.MibeTec.Models.CustomerInfo info);
        Task<ResponseBase> UpdateCustomerPassword(string CurrentPassword, string NewPassword);
        Task<LoginResponse> Login(string EmailAddress, string Password);
        Task<ResetCustomerPasswordResponse> ResetPassword(string EmailAddress);
        Task<BuddyListResponse> GetBuddyList();
        /// <summary>
        /// Each buddy change returns the whole BuddyListResponse, not only the changed entry.
        /// </summary>
        Task<BuddyListResponse> AddBuddy(string EmailAddress, string FirstName, string LastName, string NickName);
        Task<BuddyListResponse> UpdateBuddyNickName(int buddyId, string NickName);
        Task<BuddyListResponse> DeleteBuddy(int buddyId);
        Task<CollectedByListResponse> GetCollectedByList();

        Task<SaveCreditCardResponse> SaveCreditCard(string number, int expMonth, int expYear, string FirstName, string LastName, string PostalCode);

        /// <summary>
        /// Takes the same slot fields as GetTeeTimeDetail and returns a pending reservation that
        /// ReleaseHold, the promo methods, AddOnProductUpdate and Checkout then work on.
        /// </summary>
        Task<PendingReservationResponse> HoldTeeTime(DateTime TeeDateTime, string TeeTimeId, int CourseId, int GroupSize, string PriceColumnId);
        Task<ReleaseHoldResponse> ReleaseHold(int ReservationId);
        Task<PendingReservationResponse> AddPromoCode(int ReservationId, string PromoCode);
        Task<PendingReservationResponse> AddRewardPromoCode(int ReservationId, int PromoCodeId);
        Task<PendingReservationResponse> RemovePromoCode(int ReservationId, int PromoCodeCustomerId);

        /// <summary>
        /// The bool picks whether the balance from GetMibeTecBalance is used to pay.
        /// </summary>
        Task<CheckoutResponse> Checkout(int ReservationId, bool UsingMibeTec);
        Task<ResponseBase> CancelReservation(int ReservationId, string Notes);
        Task<ReservationResponse> GetReservations();
        Task<ReservationInfoResponse> GetReservationInfo (int ReservationId);
        Task<AddOnProductsResponse> GetAddOnProducts(int ReservationId);
        /// <summary>
        /// Sends the full product list and returns the updated pending reservation.
        /// </summary>
        Task<PendingReservationResponse> AddOnProductUpdate(int ReservationId, List<AddOnProduct> products);

        void ClearCache();
        /// <summary>
        /// Clears only the cached responses of type T, which the constraint limits to
        /// CacheableResponseBase subclasses; the overload above takes no type.
        /// </summary>
        void ClearCache<T>() where T : CacheableResponseBase;
    }
}
