/*
 * Client-side proxy that turns each app operation into a JSON POST to the server and keeps a
 * short-lived response cache. Every public call builds a request and hands it to GetResponse.
 * GetResponse fills in customer and device fields, serves a still-valid cached response if there
 * is one, validates the request and posts it. It then deserializes the reply and caches it on
 * success. Write operations that succeed evict the cached response types they make stale, and
 * Login and RegisterDevice drop the whole cache. Failures come back as a response whose Error is
 * set, optionally after an alert through DisplayAlert.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ELMEREN.MibeTec.Models;
using Newtonsoft.Json;

namespace MibeTecServiceProxy
{
    public class ServerProxy: iProxy
    {
        /// <summary>
        /// Supplies BaseUrl for every call; GetResponse reads it before its try block, so it must
        /// be set before any request is made or the exception reaches the caller instead of
        /// OnError.
        /// </summary>
        public IAPIInfo APIInfo { get; set; }
        /// <summary>
        /// Source of the customer id and authentication token copied onto each request; the
        /// constructor starts it as an empty instance, and GetReservations and GetMemberPrograms
        /// refuse to call the server while its CustomerId is null.
        /// </summary>
        public CustomerKeyInfo CustomerInfo { get; set; }
        /// <summary>
        /// Handed unchanged to WebJson.PostJsonAsync on every post.
        /// </summary>
        public HttpMessageHandler MessageHandler { get; set; }
        /// <summary>
        /// Fallback device id used only for requests that do not already carry one.
        /// </summary>
        public string DeviceId { get; set; } = "12345";

        public ServerProxy()
        {
            CustomerInfo = new CustomerKeyInfo();
        }

        /// <summary>
        /// Keyed by each cacheable request's HashObject; entries keep their ExpirationDate and are
        /// not removed when they expire, only overwritten by a later success or dropped by
        /// ClearCache.
        /// </summary>
        public ConcurrentDictionary<object, CacheableResponseBase> Cache { get; set; } = new ConcurrentDictionary<object,CacheableResponseBase>();

        /// <summary>
        /// If recent cache value exists returns, else returns null
        /// </summary>
        public U GetCachedResponse<U>(RequestBase request) where U:ResponseBase
        {
            // Requests that are not CacheableRequestBase never hit the cache and always go to the
            // server.
            if (request is CacheableRequestBase)
            {
                var creq = (CacheableRequestBase)request;
                CacheableResponseBase c;
                if (Cache.TryGetValue(creq.HashObject,out c))
                {
                    // Uses >= so an entry whose expiry equals the current UTC time still counts as
                    // fresh; an expired entry is left in place and the method falls through to
                    // null.
                    if (c.ExpirationDate >= DateTime.UtcNow)
                    {
                        // The flag is set on the stored instance itself, which is the same object
                        // GetResponse returned when it was first fetched, so it stays true on that
                        // object after the first hit.
                        c.FromCache = true;
                        // If the cached response is not a U, the as-cast yields null and
                        // GetResponse treats it as a miss and calls the server.
                        return c as U;
                    }
                }
            }
            return default(U);
        }

        /// <summary>
        /// Stores the response only when both the request and the response are cacheable. The
        /// expiry is the current UTC time plus the request's Timeout, so a five-minute Timeout
        /// keeps the entry for five minutes. AddOrUpdate replaces any existing entry with the same
        /// key.
        /// </summary>
        public void WriteToCache(RequestBase requestbase, ResponseBase responsebase)
        {
            var request = requestbase as CacheableRequestBase;
            var response = responsebase as CacheableResponseBase;
            if (response != null && request != null)
            {
                response.ExpirationDate = DateTime.UtcNow.Add(request.Timeout);
                Cache.AddOrUpdate(request.HashObject, response, (o,r)=> response);
           }
        }

        /// <summary>
        /// Swaps in a new empty dictionary rather than clearing the existing one.
        /// </summary>
        public void ClearCache()
        {
            Cache = new ConcurrentDictionary<object, CacheableResponseBase>();
        }

        /// <summary>
        /// Removes every entry whose value is a T, including types derived from T; other entries
        /// stay.
        /// </summary>
        public void ClearCache<T>() where T:CacheableResponseBase
        {
            // ToList takes a snapshot so the query is not evaluated against the dictionary while
            // entries are being removed from it.
            var toRemove = from ce in Cache.ToList()
                           where ce.Value is T
                           select ce.Key;
            foreach (var remove in toRemove)
            {
                CacheableResponseBase removed;
                // A failed removal, for example when another thread already removed the key, is
                // ignored.
                Cache.TryRemove(remove, out removed);
            }
        }

        /// <summary>
        /// Read wrappers like this build a request and return GetResponse's task directly; the URL
        /// is BaseUrl plus "/customer/GetBuddyList", since the first two arguments become the path
        /// segments.
        /// </summary>
        public Task<BuddyListResponse> GetBuddyList()
        {
            var request = new BuddyListRequest();
            return GetResponse<BuddyListResponse>("customer", "GetBuddyList", request);
        }

        public Task<CollectedByListResponse> GetCollectedByList()
        {
            var request = new CollectedByListRequest();
            return GetResponse<CollectedByListResponse>("facility", "GetCollectedByList", request);
        }

        public Task<LoginResponse> CreateAccount(string EmailAddress, string FirstName, string LastName, string Password)
        {
            var request = new CreateAccountRequest {EmailAddress = EmailAddress, FirstName = FirstName, LastName = LastName, Password = Password};
            return GetResponse<LoginResponse>("customer", "CreateAccount", request);
        }

        public Task<CustomerInfoResponse> GetCustomerInfo()
        {
            var request = new GetCustomerInfoRequest();
            return GetResponse<CustomerInfoResponse>("customer", "GetCustomerInfo", request);
        }

        public Task<SendFeedbackResponse> SendFeedback(string feedback)
        {
            var request = new SendFeedbackRequest{Feedback = feedback};
            return GetResponse<SendFeedbackResponse>("customer", "SendFeedback", request);
        }

        /// <summary>
        /// The caller's CurrentAssetsId is sent as the request's CurrentAssetsVersion.
        /// </summary>
        public Task<FacilityAssetsResponse> GetFacilityAssets(int CurrentAssetsId)
        {
            var request = new GetFacilityAssetsRequest{CurrentAssetsVersion = CurrentAssetsId};
            return GetResponse<FacilityAssetsResponse>("facility", "GetFacilityAssets", request);
        }

        public Task<FacilityInfoResponse> GetFacilityInfo()
        {
            var request = new GetFacilityInfoRequest();
            return GetResponse<FacilityInfoResponse>("facility", "GetFacilityInfo", request);
        }

        public Task<MibeTecGiftIncentiveResponse> GetGiftIncentiveAmount(decimal Amount)
        {
            var request = new GetGiftIncentiveRequest{Amount = Amount};
            return GetResponse<MibeTecGiftIncentiveResponse>("facility", "GetGiftIncentiveAmount", request);
        }

        public Task<MibeTecBalanceResponse> GetMibeTecBalance()
        {
            var request = new GetMibeTecBalanceRequest();
            return GetResponse<MibeTecBalanceResponse>("customer", "GetMibeTecBalance", request);
        }

        public Task<MibeTecExpringBalancesResponse> GetExpiringMibeTecBalances()
        {
            var request = new GetMibeTecExpiringBalanceRequest();
            return GetResponse<MibeTecExpringBalancesResponse>("customer", "GetExpiringMibeTecBalances", request);
        }

        public Task<MibeTecOptionsResponse> GetMibeTecOptions()
        {
            var request = new GetCashOptionsRequest();
            return GetResponse<MibeTecOptionsResponse>("facility", "GetMibeTecOptions", request);
        }

        public Task<HotDealsResponse> GetHotDeals()
        {
            var request = new GetHotDealsRequest();
            return GetResponse<HotDealsResponse>("teetime", "GetHotDeals", request);
        }

        public Task<AppMessagesResponse> GetMessages(int MaxCount)
        {
            var request = new GetMessagesRequest{MaxCount = MaxCount};
            return GetResponse<AppMessagesResponse>("messages", "GetMessages", request);
        }

        public Task<PurchaseInfoResponse> GetPurchases(int MaxCount)
        {
            var request = new GetPurchasesRequest{MaxCount = MaxCount};
            return GetResponse<PurchaseInfoResponse>("customer", "GetPurchases", request);
        }

        public Task<TransactionInfoResponse> GetTransactions(int MaxCount)
        {
            var request = new GetTransactionsRequest { MaxCount = MaxCount };
            return GetResponse<TransactionInfoResponse>("customer", "GetTransactions", request);
        }

        public Task<ReloadInfoResponse> GetReloadInfo()
        {
            var request = new GetReloadInfoRequest();
            return GetResponse<ReloadInfoResponse>("facility", "GetReloadInfo", request);
        }

        public Task<ReloadPaymentSourcesResponse> GetReloadPaymentOptions()
        {
            var request = new GetReloadPaymentOptionsRequest();
            return GetResponse<ReloadPaymentSourcesResponse>("customer", "GetReloadPaymentOptions", request);
        }

        public Task<RewardsInfoResponse> GetRewardsInfo()
        {
            var request = new GetRewardsInfoRequest();
            return GetResponse<RewardsInfoResponse>("customer", "GetRewardsInfo", request);
        }

        public Task<TeeTimeDetailResponse> GetTeeTimeDetail(DateTime TeeDateTime, string TeeTimeId, int CourseId, int? GroupSize, string PriceColumnId)
        {
            var request = new GetTeeTimeDetailRequest
            {
                TeeDate = TeeDateTime, 
                TeeTimeId = TeeTimeId,
                CourseId = CourseId, 
                GroupSize = GroupSize,
                PriceColumnId = PriceColumnId
            };
            return GetResponse<TeeTimeDetailResponse>("teetime", "GetTeeTimeDetail", request);
        }

        public Task<TeeTimesResponse> GetTeeTimes(DateTime date)
        {
            var request = new GetTeeTimesRequest{TeeDate = date};
            return GetResponse<TeeTimesResponse>("teetime", "GetTeeTimes", request);
        }

        public Task<WeatherResponse> GetWeather()
        {
            var request = new GetWeatherRequest();
            return GetResponse<WeatherResponse>("facility", "GetWeather", request);
        }

        /// <summary>
        /// Only a response whose Error.Number is 0 counts as success; then the cached balance and
        /// transaction lists are evicted so the next read fetches the amounts after the gift.
        /// </summary>
        public async Task<GiftCashConfirmationResponse> Gift(int BuddyId, decimal Amount, string Message)
        {
            var request = new GiveGiftRequest{BuddyId = BuddyId, Amount = Amount, Message = Message};
            var response = await GetResponse<GiftCashConfirmationResponse>("customer", "Gift", request);
            if (response.Error.Number == 0)
            {
                ClearCache<MibeTecBalanceResponse>();
                ClearCache<TransactionInfoResponse>();
            }
            return response;
        }

        /// <summary>
        /// A successful login drops the whole cache, so nothing cached before the login is served
        /// afterwards.
        /// </summary>
        public async Task<LoginResponse> Login(string EmailAddress, string Password)
        {
            var request = new LoginRequest{EmailAddress = EmailAddress, Password = Password};
            var response = await GetResponse<LoginResponse>("customer", "Login", request);
            if (response.Error.Number == 0)
            {
                ClearCache();
            }
            return response;
        }

        public async Task<ResetCustomerPasswordResponse> ResetPassword(string EmailAddress)
        {
            var request = new ResetCustomerPasswordRequest {EmailAddress = EmailAddress};
            return await GetResponse<ResetCustomerPasswordResponse>("customer", "ResetCustomerPassword", request);
        }

        /// <summary>
        /// A successful payment evicts cached balance, purchase and transaction responses, the
        /// three lists it changes.
        /// </summary>
        public async Task<PaymentConfirmationResponse> Payment(decimal Amount, decimal TipAmount, decimal? Latitude, decimal? Longitude, string Notes)
        {
            var request = new PaymentRequest {Amount = Amount, TipAmount = TipAmount, Latitude = Latitude, Longitude = Longitude, Notes = Notes};
            var response = await GetResponse<PaymentConfirmationResponse>("customer", "Payment", request);
            if (response.Error.Number == 0)
            {
                ClearCache<MibeTecBalanceResponse>();
                ClearCache<PurchaseInfoResponse>();
                ClearCache<TransactionInfoResponse>();
            }
            return response;
        }

        public async Task<DeviceRegisterResponse> RegisterDevice(string DeviceId, string Manufacturer, string Model, string OSVersion, string pushNotificationId)
        {
            // Be sure to truncate values as it influences the hashcode when caching which thus subverts allowing multiple requests
            var request = new DeviceRegisterRequest
            {
                DeviceId = DeviceId,
                Manufacturer = Manufacturer.Truncate(30), 
                Model = Model.Truncate(30), 
                OSVersion = OSVersion.Truncate(30), 
                PushMessageToken = pushNotificationId, 
            };
            // Passes false for AlertOnError, so a failure returns an error response without
            // showing an alert; the request's own DeviceId is kept by PopulateRequestBase instead
            // of the proxy's default.
            var response = await GetResponse<DeviceRegisterResponse>("device", "Register", request, false);
            if (response.Error.Number == 0)
            {
                ClearCache();
            }
            return response;
        }

        /// <summary>
        /// Only credit-card payment sources are accepted; any other source, or null, returns
        /// InvalidPaymentSource at once without contacting the server or touching the cache.
        /// </summary>
        public  async Task<ReloadConfirmationResponse> Reload(ReloadAmount Amount, PaymentSource source, decimal? Latitude, decimal? Longitude)
        {
            var ccSource = source as PaymentSourceCreditCard;
            if (ccSource == null)
            {
                return new ReloadConfirmationResponse {Error = Error.InvalidPaymentSource};
            }
            var request = new ReloadCreditCardRequest {Amount = Amount, CreditCardPaymentSource = ccSource, Latitude = Latitude, Longitude = Longitude};
            // On success, balance, transaction and reload-info caches are evicted because a reload
            // changes all three.
            var response = await GetResponse<ReloadConfirmationResponse>("customer", "ReloadCreditCard", request);
            if (response.Error.Number == 0)
            {
                ClearCache<MibeTecBalanceResponse>();
                ClearCache<TransactionInfoResponse>();
                ClearCache<ReloadInfoResponse>();
            }
            return response;
        }

        /// <summary>
        /// Like the two promo calls below, this returns the pending order as a
        /// PendingReloadOrderResponse and leaves the cache unchanged.
        /// </summary>
        public async Task<PendingReloadOrderResponse> BuildReloadOrder(ReloadAmount Amount)
        {
            var request = new BuildReloadOrderRequest {Amount = Amount};
            return await GetResponse<PendingReloadOrderResponse>("customer", "BuildReloadOrder", request);
        }

        public async Task<PendingReloadOrderResponse> AddReloadPromoCode(int OrderId, string PromoCode)
        {
            var request = new AddReloadPromoRequest {OrderId = OrderId, PromoCode = PromoCode};
            return await GetResponse<PendingReloadOrderResponse>("customer", "AddReloadPromo", request);
        }

        public async Task<PendingReloadOrderResponse> RemoveReloadPromoCode(int OrderId, int ProductPromoCodeCustomerId)
        {
            var request = new RemoveReloadPromoRequest {OrderId = OrderId, PromoCodeCustomerId = ProductPromoCodeCustomerId};
            return await GetResponse<PendingReloadOrderResponse>("customer", "RemoveReloadPromo", request);
        }

        /// <summary>
        /// Checks the payment source the same way Reload does and, on success, evicts the same
        /// three cached response types.
        /// </summary>
        public  async Task<ReloadConfirmationResponse> ReloadCheckout(int OrderId, PaymentSource source, decimal? Latitude, decimal? Longitude)
        {
            var ccSource = source as PaymentSourceCreditCard;
            if (ccSource == null)
            {
                return new ReloadConfirmationResponse {Error = Error.InvalidPaymentSource};
            }
            var request = new CheckoutReloadRequest { OrderId = OrderId, CreditCardPaymentSource = ccSource, Latitude = Latitude, Longitude = Longitude };
            var response = await GetResponse<ReloadConfirmationResponse>("customer", "CheckoutReloadOrder", request);
            if (response.Error.Number == 0)
            {
                ClearCache<MibeTecBalanceResponse>();
                ClearCache<TransactionInfoResponse>();
                ClearCache<ReloadInfoResponse>();
            }
            return response;
        }

        /// <summary>
        /// Evicts the cached buddy list on success even though the response itself is a
        /// BuddyListResponse.
        /// </summary>
        public  async Task<BuddyListResponse> UpdateBuddyNickName(int buddyId, string NickName)
        {
            var request = new UpdateBuddyNicknameRequest {Id = buddyId, NickName = NickName};
            var response = await GetResponse<BuddyListResponse>("customer", "UpdateBuddyNickename", request);
            if (response.Error.Number == 0)
            {
                ClearCache<BuddyListResponse>();
            }
            return response;
        }

        /// <summary>
        /// Leaves the cache untouched; ResponseBase is used directly as U, which the new()
        /// constraint in GetResponse allows.
        /// </summary>
        public  async Task<ResponseBase> UpdateCustomerPassword(string CurrentPassword, string NewPassword)
        {
            var request = new UpdateCustomerPasswordRequest {CurrentPassword = CurrentPassword, NewPassword = NewPassword};
            return await GetResponse<ResponseBase>("customer", "UpdateCustomerPassword", request);
        }

        public async Task<ResponseBase> UpdateCustomer(CustomerInfo info)
        {
            var request = new UpdateCustomerRequest {Customer = info};
            var response = await GetResponse<ResponseBase>("customer", "UpdateCustomer", request);
            if (response.Error.Number == 0)
            {
                // Only the customer info cache is evicted after an update.
                ClearCache<CustomerInfoResponse>();
            }
            return response;
        }

        public async Task<ResponseBase> UpdateReadMessages(List<int> MessageIds)
        {
            var request = new UpdateMessagesRequest {MessagesRead = MessageIds};
            var response = await GetResponse<ResponseBase>("messages", "UpdateReadMessages", request);
            if (response.Error.Number == 0)
            {
                // Marking messages read evicts the cached message list so unread state is fetched
                // again.
                ClearCache<AppMessagesResponse>();
            }
            return response;
        }

        public async Task<BuddyListResponse> AddBuddy(string EmailAddress, string FirstName, string LastName, string NickName)
        {
            var request = new AddBuddyRequest {BuddyInfo = new AddBuddyInfo {EmailAddress = EmailAddress, FirstName = FirstName, LastName = LastName, NickName = NickName}};
            var response = await GetResponse<BuddyListResponse>("customer", "AddBuddy", request);
            if (response.Error.Number == 0)
            {
                ClearCache<BuddyListResponse>();
            }
            return response;
        }

        public async Task<BuddyListResponse> DeleteBuddy(int buddyId)
        {
            var request = new DeleteBuddyRequest {Id = buddyId};
            var response = await GetResponse<BuddyListResponse>("customer", "DeleteBuddy", request);
            if (response.Error.Number == 0)
            {
                ClearCache<BuddyListResponse>();
            }
            return response;
        }

        public async Task<SaveCreditCardResponse> SaveCreditCard(string number, int expMonth, int expYear, string FirstName, string LastName, string PostalCode)
        {
            // The expiry year is normalized to four digits before the request is built, so a
            // two-digit year from a card form is sent as a full year.
            var fourDigitYear = GetFourDigitYear(expYear);
            var request = new SaveCreditCardRequest {Number = number, ExpMonth = expMonth, ExpYear = fourDigitYear, FirstName = FirstName, LastName = LastName, PostalCode = PostalCode};
            var response = await GetResponse<SaveCreditCardResponse>("customer", "SaveCreditCard", request);
            if (response.Error.Number == 0)
            {
                // A saved card changes both the payment-option list and the customer info, so both
                // caches are evicted.
                ClearCache<ReloadPaymentSourcesResponse>();
                ClearCache<CustomerInfoResponse>();
            }
            return response;
        }

        public async Task<PendingReservationResponse> HoldTeeTime(DateTime TeeDateTime, string TeeTimeId, int CourseId, int GroupSize,string PriceColumnId)
        {
            var request = new HoldTeeTimeRequest
            {
                CourseId = CourseId, 
                GroupSize = GroupSize, 
                PriceColumnId = PriceColumnId, 
                TeeDateTime = TeeDateTime, 
                TeeTimeId = TeeTimeId
            };
            // A hold changes availability, so on success the hot deals and tee time lists are
            // evicted.
            var response = await GetResponse<PendingReservationResponse>("teetime", "HoldTeeTime", request);
            if (response.Error.Number == 0)
            {
                ClearCache<HotDealsResponse>();
                ClearCache<TeeTimesResponse>();
            }
            return response;
        }

        /// <summary>
        /// This and the next two promo calls update the pending reservation and return it without
        /// changing the cache.
        /// </summary>
        public Task<PendingReservationResponse> AddPromoCode(int ReservationId, string PromoCode)
        {
            var request = new AddPromoCodeRequest{PromoCode = PromoCode, ReservationId = ReservationId};
            return GetResponse<PendingReservationResponse>("reservation", "AddPromoCode", request);
        }

        public Task<PendingReservationResponse> AddRewardPromoCode(int ReservationId, int PromoCodeId)
        {
            var request = new AddRewardPromoCodeRequest { PromoCodeId = PromoCodeId, ReservationId = ReservationId };
            return GetResponse<PendingReservationResponse>("reservation", "AddRewardPromoCode", request);
        }

        public Task<PendingReservationResponse> RemovePromoCode(int ReservationId, int PromoCodeCustomerId)
        {
            var request = new RemovePromoCodeRequest { PromoCodeCustomerId = PromoCodeCustomerId, ReservationId = ReservationId };
            return GetResponse<PendingReservationResponse>("reservation", "RemovePromoCode", request);
        }
             
        /// <summary>
        /// A successful checkout evicts availability lists and the cached reservations.
        /// </summary>
        public  async Task<CheckoutResponse> Checkout(int ReservationId, bool UsingMibeTec)
        {
            var request = new CheckoutRequest{ReservationId = ReservationId, UsingMibeTec = UsingMibeTec};
            var response = await GetResponse<CheckoutResponse>("reservation", "Checkout", request);
            if (response.Error.Number == 0)
            {
                ClearCache<HotDealsResponse>();
                ClearCache<TeeTimesResponse>();
                ClearCache<ReservationResponse>();
            }
            return response;
        }

        public async Task<ReleaseHoldResponse> ReleaseHold(int ReservationId)
        {
            var request = new ReleaseHoldRequest{ReservationId = ReservationId};
            // Releasing a hold evicts availability lists but not cached reservations.
            var response = await GetResponse<ReleaseHoldResponse>("reservation", "ReleaseHold", request);
            if (response.Error.Number == 0)
            {
                ClearCache<HotDealsResponse>();
                ClearCache<TeeTimesResponse>();
            }
            return response;
        }

        public async Task<ResponseBase> CancelReservation(int ReservationId, string Notes)
        {
            var request = new CancelReservationRequest {ReservationId = ReservationId, Notes = Notes};
            // Cancellation evicts the same three response types as Checkout.
            var response = await GetResponse<ResponseBase>("reservation", "Cancel", request);
            if (response.Error.Number == 0)
            {
                ClearCache<HotDealsResponse>();
                ClearCache<TeeTimesResponse>();
                ClearCache<ReservationResponse>();
            }
            return response;
        }       

        public async Task<ReservationResponse> GetReservations()
        {
            // Returns NoSuchCustomer locally, with no server call, while no customer id is known.
            if (CustomerInfo?.CustomerId == null)
            {
                return new ReservationResponse { Error = Error.NoSuchCustomer };
            }
            var request = new GetReservationsRequest();
            return await GetResponse<ReservationResponse>("reservation", "GetReservations", request);
        }

        public async Task<MemberProgramsResponse> GetMemberPrograms()
        {
            // Same local guard as GetReservations.
            if (CustomerInfo?.CustomerId == null)
            {
                return new MemberProgramsResponse { Error = Error.NoSuchCustomer };
            }
            var request = new GetMemberProgramsRequest();
            return await GetResponse<MemberProgramsResponse>("customer", "GetMemberPrograms", request);
        }

        /// <summary>
        /// This and the two add-on calls below pass straight through to GetResponse without cache
        /// eviction.
        /// </summary>
        public async Task<ReservationInfoResponse> GetReservationInfo(int ReservationId)
        {
            var request = new GetReservationInfoRequest {ReservationId = ReservationId};
            return await GetResponse<ReservationInfoResponse>("reservation", "GetReservationInfo", request);
        }

        public async Task<AddOnProductsResponse> GetAddOnProducts(int ReservationId)
        {
            var request = new GetAddOnProductsRequest();
            request.ReservationId = ReservationId;

            return await GetResponse<AddOnProductsResponse>("reservation", "GetAddOnProducts", request);
        }


        public async Task<PendingReservationResponse> AddOnProductUpdate(int ReservationId, List<AddOnProduct> products)
        {
            var request = new AddOnUpdateRequest();
            request.ReservationId = ReservationId;
            request.Products = products;

            return await GetResponse<PendingReservationResponse>("reservation", "AddOnProductUpdate", request);
        }

        /// <summary>
        /// Shared path for every server call; success is an Error.Number of 0, and every failure
        /// comes back as a new U carrying an Error rather than as an exception.
        /// </summary>
        public async Task<U> GetResponse<U>(string controller, string method, RequestBase request, bool AlertOnError=true) where U : ResponseBase, new()
        {
            var url = APIInfo.BaseUrl + "/" + controller + "/" + method;
            // Customer and device fields are filled before the cache lookup; Validate fills them
            // again.
            PopulateRequestBase(request);
            var response = GetCachedResponse<U>(request);
            if (response != null)
            {
                return response;
            }

            try
            {
                // Only an error whose number equals ValidationError stops the call; any other
                // result from Validate goes on to the post.
                var validate = Validate(request);
                if (validate.Number == Error.ValidationError.Number)
                {
                    return new U { Error = validate };
                }

                // A failure in posting or deserializing goes to the catch block below.
                var result = await WebJson.PostJsonAsync(url, request, MessageHandler);
                response = WebJson.JsonDeserialize<U>(result);

                // sign us out if this is an invalid token
                if (response.Error.Number == Error.InvalidAuthentificationToken.Number ) {
                    SignOutAction();
                }

                // Only successful responses reach WriteToCache, so errors are never served from
                // the cache.
                if (response.Error.Number == 0)
                {
                    WriteToCache(request, response);
                }
                return response;
            }
            catch (Exception ex)
            {
                // Any exception from validation, posting or deserializing becomes the error chosen
                // by OnError, wrapped in a fresh U.
                var displayError = OnError(ex, AlertOnError);
                return new U { Error = displayError };
            }
        }

        /// <summary>
        /// Returns the validation error built from the collected results, or Error.None's Clone()
        /// when the request passes.
        /// </summary>
        public Error Validate(RequestBase request)
        {
            // Validation runs the data-annotation attributes on the request object only.
            // TryValidateObject is called without validating all properties, so only Required
            // attributes are checked, then the request's own Validate where it is an
            // IValidatableObject.
            var c = new System.ComponentModel.DataAnnotations.ValidationContext(request);
            var results = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            PopulateRequestBase(request);
            if (!System.ComponentModel.DataAnnotations.Validator.TryValidateObject(request, c, results))
            {
                return Error.GetValidationError(results);
            }
            return ((Error)Error.None.Clone());
        }

        /// <summary>
        /// Called by OnError with a title, a message and button text; its returned task is not
        /// awaited there.
        /// </summary>
        public Func<string, string, string, Task> DisplayAlert { get; set; }
        /// <summary>
        /// Invoked by GetResponse whenever the server reports an invalid authentication token.
        /// </summary>
        public Action SignOutAction { get; set; }

        /// <summary>
        /// Maps an exception to an Error. Only an exception whose full type name is exactly
        /// System.Net.WebException counts as a network failure; any other type gives Error.Fatal. A
        /// 500 message with alerts on shows a server alert and returns Fatal. With alerts off, a
        /// 500 falls through and returns Error.Network.
        /// </summary>
        public Error OnError(Exception exp, bool Alert)
        {
            var typename = exp.GetType().FullName;
            if (typename == "System.Net.WebException")
            {
                // IndexOf must be greater than zero, so the status text has to appear after the
                // start of the message.
                if (exp.Message.IndexOf("(500) Internal Server Error") > 0)
                {
                    if (Alert == true)
                    {
                        DisplayAlert("Error", "Error occurred accessing server, try again later.", "OK");
                        return Error.Fatal;
                    }
                }
                if (Alert)
                {
                    DisplayAlert("Offline", "Network error, may be offline.", "OK");
                }
                return Error.Network;
            }
            if (Alert)
            {
                DisplayAlert("Error", "Error occurred accessing server, try again later.", "OK");
            }
            return Error.Fatal;
        }

        public void PopulateRequestBase(RequestBase request)
        {
            // With no customer, the id sent is Guid.Empty and the token is null. A device id the
            // request already carries, as RegisterDevice's does, is kept.
            request.CustomerID = CustomerInfo?.CustomerId ?? Guid.Empty;
            request.AuthentificationToken = CustomerInfo?.AuthenticationToken;
            request.DeviceId = request.DeviceId ?? DeviceId;
        }

        /// <summary>
        /// Values above 99 are returned as given. Anything else is read as a two-digit year in a
        /// 100-year window ending ten years after the current UTC year. A year up to ten years
        /// ahead lands in the current century, and one eleven or more years ahead lands a century
        /// earlier.
        /// </summary>
        public int GetFourDigitYear(int twoDigitYear)
        {
            if (twoDigitYear > 99) return twoDigitYear;  // is already four digit

            // The invariant culture's format info is read-only, so it is cloned before its
            // calendar's TwoDigitYearMax can be changed.
            var culture = (System.Globalization.DateTimeFormatInfo)System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.Clone();
            culture.Calendar.TwoDigitYearMax = DateTime.UtcNow.Year + 10;
            // The {0:00} format pads single digits, so 5 becomes "05"; month and day are fixed and
            // only the parsed year is used.
            var dt = DateTime.ParseExact(string.Format("12/31/{0:00}", twoDigitYear), "MM/dd/yy", culture);
            return dt.Year;
        }
    }
}
