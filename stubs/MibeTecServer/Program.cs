// Stands in for the facility's web API, which can't be had: hosts State and answers
// POST /mibetec/{major}/{appId}/{minor}/{guid}/{controller}/{method} as ServerProxy calls it, reading
// and writing the 001 types through 004's WebJson.
using System;
using System.IO;
using System.Linq;
using ELMEREN.MibeTec.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using MibeTecServiceProxy;
using Newtonsoft.Json;

namespace MibeTecServer
{
    public class Program
    {
        /// <summary>
        /// dotnet run --project stubs/MibeTecServer --urls http://127.0.0.1:5080
        /// </summary>
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            Map(app, new State(Seed.Load()));
            app.Run();
        }

        public static void Map(WebApplication app, State state)
        {
            app.MapPost("/mibetec/{major}/{appId}/{minor}/{guid}/{controller}/{method}", async (HttpContext context, string guid, string controller, string method) =>
            {
                string body;
                using (var reader = new StreamReader(context.Request.Body))
                {
                    body = await reader.ReadToEndAsync();
                }
                var answer = Answer(state, guid, controller, method, body);
                return answer == null ? Results.NotFound() : Results.Text(answer, "application/json");
            });
        }

        /// <summary>
        /// The response JSON, or null for a call the app never makes.
        /// </summary>
        public static string Answer(State state, string guid, string controller, string method, string body)
        {
            ResponseBase response;
            lock (state)
            {
                try
                {
                    Guid facility;
                    response = Guid.TryParse(guid, out facility) && facility == state.FacilityGuid ? Dispatch(state, controller + "/" + method, body) : State.Fail(Error.InvalidFacilityDistribution);
                }
                catch (JsonException)
                {
                    response = State.Fail(Error.ValidationError);
                }
            }
            return response == null ? null : WebJson.JsonSerialize(response);
        }

        static ResponseBase Dispatch(State s, string call, string body)
        {
            switch (call)
            {
                case "customer/Login": return Run<LoginRequest>(s, body, false, s.Login);
                case "customer/CreateAccount": return Run<CreateAccountRequest>(s, body, false, s.CreateAccount);
                case "customer/ResetCustomerPassword": return Run<ResetCustomerPasswordRequest>(s, body, false, s.ResetPassword);
                case "customer/GetCustomerInfo": return Run<GetCustomerInfoRequest>(s, body, true, s.GetCustomerInfo);
                case "customer/UpdateCustomer": return Run<UpdateCustomerRequest>(s, body, true, s.UpdateCustomer);
                case "customer/UpdateCustomerPassword": return Run<UpdateCustomerPasswordRequest>(s, body, true, s.UpdateCustomerPassword);
                case "customer/GetBuddyList": return Run<BuddyListRequest>(s, body, true, s.GetBuddyList);
                case "customer/AddBuddy": return Run<AddBuddyRequest>(s, body, true, s.AddBuddy);
                case "customer/UpdateBuddyNickename": return Run<UpdateBuddyNicknameRequest>(s, body, true, s.UpdateBuddyNickName);
                case "customer/DeleteBuddy": return Run<DeleteBuddyRequest>(s, body, true, s.DeleteBuddy);
                case "customer/GetMibeTecBalance": return Run<GetMibeTecBalanceRequest>(s, body, true, s.GetMibeTecBalance);
                case "customer/GetExpiringMibeTecBalances": return Run<GetMibeTecExpiringBalanceRequest>(s, body, true, s.GetExpiringBalances);
                case "customer/GetReloadPaymentOptions": return Run<GetReloadPaymentOptionsRequest>(s, body, true, s.GetReloadPaymentOptions);
                case "customer/ReloadCreditCard": return Run<ReloadCreditCardRequest>(s, body, true, s.ReloadCreditCard);
                case "customer/BuildReloadOrder": return Run<BuildReloadOrderRequest>(s, body, true, s.BuildReloadOrder);
                case "customer/AddReloadPromo": return Run<AddReloadPromoRequest>(s, body, true, s.AddReloadPromo);
                case "customer/RemoveReloadPromo": return Run<RemoveReloadPromoRequest>(s, body, true, s.RemoveReloadPromo);
                case "customer/CheckoutReloadOrder": return Run<CheckoutReloadRequest>(s, body, true, s.CheckoutReloadOrder);
                case "customer/Payment": return Run<PaymentRequest>(s, body, true, s.Payment);
                case "customer/Gift": return Run<GiveGiftRequest>(s, body, true, s.Gift);
                case "customer/SaveCreditCard": return Run<SaveCreditCardRequest>(s, body, true, s.SaveCreditCard);
                case "customer/GetPurchases": return Run<GetPurchasesRequest>(s, body, true, s.GetPurchases);
                case "customer/GetTransactions": return Run<GetTransactionsRequest>(s, body, true, s.GetTransactions);
                case "customer/GetMemberPrograms": return Run<GetMemberProgramsRequest>(s, body, true, s.GetMemberPrograms);
                case "customer/SendFeedback": return Run<SendFeedbackRequest>(s, body, true, s.SendFeedback);
                case "customer/GetRewardsInfo": return Run<GetRewardsInfoRequest>(s, body, true, s.GetRewardsInfo);
                case "device/Register": return Run<DeviceRegisterRequest>(s, body, false, s.RegisterDevice);
                case "facility/GetWeather": return Run<GetWeatherRequest>(s, body, false, s.GetWeather);
                case "facility/GetFacilityInfo": return Run<GetFacilityInfoRequest>(s, body, false, s.GetFacilityInfo);
                case "facility/GetMibeTecOptions": return Run<GetCashOptionsRequest>(s, body, false, s.GetMibeTecOptions);
                case "facility/GetGiftIncentiveAmount": return Run<GetGiftIncentiveRequest>(s, body, false, s.GetGiftIncentiveAmount);
                case "facility/GetReloadInfo": return Run<GetReloadInfoRequest>(s, body, false, s.GetReloadInfo);
                case "facility/GetCollectedByList": return Run<CollectedByListRequest>(s, body, false, s.GetCollectedByList);
                case "facility/GetFacilityAssets": return Run<GetFacilityAssetsRequest>(s, body, false, s.GetFacilityAssets);
                case "messages/GetMessages": return Run<GetMessagesRequest>(s, body, true, s.GetMessages);
                case "messages/UpdateReadMessages": return Run<UpdateMessagesRequest>(s, body, true, s.UpdateReadMessages);
                case "teetime/GetTeeTimes": return Run<GetTeeTimesRequest>(s, body, false, s.GetTeeTimes);
                case "teetime/GetHotDeals": return Run<GetHotDealsRequest>(s, body, false, s.GetHotDeals);
                case "teetime/GetTeeTimeDetail": return Run<GetTeeTimeDetailRequest>(s, body, false, s.GetTeeTimeDetail);
                case "teetime/HoldTeeTime": return Run<HoldTeeTimeRequest>(s, body, true, s.HoldTeeTime);
                case "reservation/AddPromoCode": return Run<AddPromoCodeRequest>(s, body, true, s.AddPromoCode);
                case "reservation/AddRewardPromoCode": return Run<AddRewardPromoCodeRequest>(s, body, true, s.AddRewardPromoCode);
                case "reservation/RemovePromoCode": return Run<RemovePromoCodeRequest>(s, body, true, s.RemovePromoCode);
                case "reservation/AddOnProductUpdate": return Run<AddOnUpdateRequest>(s, body, true, s.AddOnProductUpdate);
                case "reservation/GetAddOnProducts": return Run<GetAddOnProductsRequest>(s, body, true, s.GetAddOnProducts);
                case "reservation/Checkout": return Run<CheckoutRequest>(s, body, true, s.Checkout);
                case "reservation/ReleaseHold": return Run<ReleaseHoldRequest>(s, body, true, s.ReleaseHold);
                case "reservation/Cancel": return Run<CancelReservationRequest>(s, body, true, s.CancelReservation);
                case "reservation/GetReservations": return Run<GetReservationsRequest>(s, body, true, s.GetReservations);
                case "reservation/GetReservationInfo": return Run<GetReservationInfoRequest>(s, body, true, s.GetReservationInfo);
                default: return null;
            }
        }

        /// <summary>
        /// Reads the request, signs the caller in when the call needs it (36 no token, 35 a wrong
        /// one), validates it (4) and runs the call.
        /// </summary>
        static ResponseBase Run<T>(State s, string body, bool signedIn, Func<T, Account, ResponseBase> call) where T : RequestBase
        {
            Account account = null;
            var request = WebJson.JsonDeserialize<T>(body);
            var e = request == null ? Error.ValidationError : signedIn ? s.Authenticate(request, out account) : null;
            e = e ?? State.Check(request);
            return e != null ? State.Fail(e) : call(request, account);
        }
    }

    /// <summary>
    /// The server started inside another process (tests): Start binds 127.0.0.1 on a free port
    /// unless told a URL; Url is the bound address, State the facility it serves.
    /// </summary>
    public sealed class MibeTecServerHost : IDisposable
    {
        readonly WebApplication app;

        MibeTecServerHost(WebApplication app, State state)
        {
            this.app = app;
            State = state;
            Url = app.Urls.First();
        }

        public string Url { get; }
        public State State { get; }

        public static MibeTecServerHost Start(string url = "http://127.0.0.1:0")
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var state = new State(Seed.Load());
            Program.Map(app, state);
            app.StartAsync().GetAwaiter().GetResult();
            return new MibeTecServerHost(app, state);
        }

        public void Stop()
        {
            app.StopAsync().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Stop();
            ((IDisposable)app).Dispose();
        }
    }
}
