// Drives the app's own client, ServerProxy, against stubs/MibeTecServer (the stand-in for the
// facility's web API, which can't be had), started in this process on a free port.
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ELMEREN.MibeTec.Models;
using MibeTecServer;
using MibeTecServiceProxy;
using Xunit;

namespace MibeTec.Tests
{
    /// <summary>
    /// MIBETEC_SERVER_URL is process-wide, so every class that sets it runs in this collection,
    /// one test at a time.
    /// </summary>
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    [Collection("App")]
    public class ServerTests : IDisposable
    {
        readonly MibeTecServerHost server = MibeTecServerHost.Start();
        bool signedOut;

        public ServerTests()
        {
            Environment.SetEnvironmentVariable("MIBETEC_SERVER_URL", server.Url);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        // This facility's AppInfo (003 AppInfo.cs).
        ServerProxy Proxy()
        {
            return new ServerProxy
            {
                APIInfo = new APIInfo { AppId = 514, Guid = new Guid("f73d9d8a-1f75-4292-bcb9-b274d0f7d298"), MajorVersion = 2, MinorVersion = 11.0M },
                DeviceId = "test-device-0001",
                MessageHandler = new HttpClientHandler(),
                DisplayAlert = (title, message, button) => Task.CompletedTask,
                SignOutAction = () => signedOut = true
            };
        }

        async Task<ServerProxy> SignUp(string email, bool withCard = true)
        {
            var proxy = Proxy();
            var login = await proxy.CreateAccount(email, "Pat", "Golfer", "secret1");
            Assert.Equal(0, login.Error.Number);
            proxy.CustomerInfo = new CustomerKeyInfo { CustomerId = login.CustomerGuid, EmailAddress = email, AuthenticationToken = login.AuthentificationToken };
            if (withCard)
            {
                var card = await proxy.SaveCreditCard("4111 1111 1111 1111", 12, DateTime.Now.Year + 2, "Pat", "Golfer", "97477");
                Assert.Equal(0, card.Error.Number);
                Assert.Equal("4111********1111", ((PaymentSourceCreditCard)card.CreditCardInfo).SourceInfo.MaskedFirstLastFour);
            }
            return proxy;
        }

        async Task<PendingReservationResponse> Hold(ServerProxy proxy, int players)
        {
            var times = await proxy.GetTeeTimes(DateTime.Today.AddDays(1));
            var slot = times.TeeTimes.First(t => t.GroupSize == "1-4");
            var price = slot.ValidPrices[0];
            var detail = await proxy.GetTeeTimeDetail(slot.TeeDateTime, slot.TeeTimeId, slot.CourseId, 0, price.PriceColumnId);
            Assert.Equal(4, detail.GetGroupSizes().Where(i => i <= 4).Max());
            var hold = await proxy.HoldTeeTime(detail.TeeDateTime, slot.TeeTimeId, slot.CourseId, players, price.PriceColumnId);
            Assert.Equal(0, hold.Error.Number);
            return hold;
        }

        [Fact]
        public async Task SignUpSignsInAndKnowsTheCustomer()
        {
            var proxy = await SignUp("pat@example.com", false);
            var info = await proxy.GetCustomerInfo();
            Assert.Equal("pat@example.com", info.Customer.EmailAddress);
            Assert.Equal("Golfer", info.Customer.LastName);
            Assert.NotNull(info.Customer.Birthday);

            Assert.Equal(0, (await Proxy().Login("PAT@example.com", "secret1")).Error.Number);
            Assert.Equal(Error.AuthenticationError, (await Proxy().Login("pat@example.com", "wrong1")).Error);
            Assert.Equal(Error.CustomerAlreadyExists, (await Proxy().CreateAccount("Pat@Example.com", "Pat", "Golfer", "secret1")).Error);
        }

        [Fact]
        public async Task HoldAndCheckoutByCard()
        {
            var proxy = await SignUp("card@example.com");
            var hold = await Hold(proxy, 2);
            Assert.Equal(2 * hold.GreensFeeAmoutPerPlayer, hold.GreensFeeAmount);
            Assert.Equal(hold.GreensFeeAmount + hold.AdjustmentsByDisplayGroup.Sum(a => a.Amount), hold.TotalAmount);
            Assert.Equal(hold.TotalAmount, hold.AmountDueOnline + hold.AmountDueAtCourse);
            Assert.True(hold.CreditCardRequired);
            Assert.NotNull(hold.PaymentSource as PaymentSourceCreditCard);
            Assert.NotEmpty(hold.Products);

            var products = hold.Products.Select(p => new AddOnProduct { ProductId = p.ProductId, Selected = p == hold.Products[0], Quantity = 2 }).ToList();
            var withAddOn = await proxy.AddOnProductUpdate(hold.ReservationId, products);
            Assert.Equal(2 * hold.Products[0].EffectivePrice, withAddOn.AddOnAdjustmentsWithBreakout.Single().Total);
            Assert.Equal(hold.TotalAmount + 2 * hold.Products[0].EffectivePrice, withAddOn.TotalAmount);

            var done = await proxy.Checkout(hold.ReservationId, false);
            Assert.Equal(0, done.Error.Number);
            Assert.Equal(withAddOn.TotalAmount, done.TotalAmount);
            Assert.Equal(done.AmountDueOnline, done.CreditCardMerchantAdjustments.Single().Amount);
            Assert.Equal(done.CreditCardMerchantAdjustments.Single().NameOnStatement, done.MerchantAdjustments.Single().NameOnStatement);
            Assert.Empty(done.MibeTecMerchantAdjustments);
            Assert.Equal(2, done.NumberOfPlayers);
            Assert.NotEmpty(done.RewardPrograms.SelectMany(p => p.RewardTransactions));

            var reservations = await proxy.GetReservations();
            Assert.Equal(done.TotalAmount, reservations.Reservations.Single(r => r.Id == done.Id).TotalAmount);
            Assert.Equal(done.TotalAmount, (await proxy.GetReservationInfo(done.Id)).TotalAmount);
        }

        [Fact]
        public async Task ReloadByCardRaisesTheBalance()
        {
            var proxy = await SignUp("reload@example.com");
            var info = await proxy.GetReloadInfo();
            var amount = info.ReloadAmounts.First(a => a.Amount > a.Price);
            var order = await proxy.BuildReloadOrder(amount);
            Assert.Equal(0, order.Error.Number);
            Assert.Equal(amount.Amount - amount.Price, order.ReloadBonus);
            Assert.Equal(amount.Amount + order.InitialBonusAmount, order.NewBalance);

            var card = (await proxy.GetReloadPaymentOptions()).PaymentSources[0];
            Assert.Equal(0, (await proxy.ReloadCheckout(order.OrderId, card, null, null)).Error.Number);
            Assert.Equal(order.NewBalance, (await proxy.GetMibeTecBalance()).Balances.TotalBalance);
            Assert.Equal("Reload", (await proxy.GetTransactions(1)).Transactions.Single().Type);
            Assert.Equal(Error.OrderNotPending, (await proxy.ReloadCheckout(order.OrderId, card, null, null)).Error);
        }

        [Fact]
        public async Task WrongTokenSignsOutAndUnknownFacilityIsRefused()
        {
            var proxy = await SignUp("token@example.com", false);
            proxy.CustomerInfo.AuthenticationToken = "not-the-token";
            Assert.Equal(Error.InvalidAuthentificationToken, (await proxy.GetCustomerInfo()).Error);
            Assert.True(signedOut);

            var other = Proxy();
            other.APIInfo.Guid = Guid.NewGuid();
            Assert.Equal(Error.InvalidFacilityDistribution, (await other.GetFacilityInfo()).Error);
        }

        [Fact]
        public async Task ReleasedOrExpiredHoldGivesThePlacesBack()
        {
            var proxy = await SignUp("hold@example.com", false);
            var hold = await Hold(proxy, 4);
            var slot = hold.StartTimes.Single();
            Assert.Equal(Error.NoTimesAvailable, (await proxy.GetTeeTimeDetail(slot.Time, null, 1, 0, "18")).Error);

            await proxy.ReleaseHold(hold.ReservationId);
            Assert.Equal(0, (await proxy.ReleaseHold(hold.ReservationId)).Error.Number);
            Assert.Equal(0, (await proxy.GetTeeTimeDetail(slot.Time, null, 1, 4, "18")).Error.Number);

            server.State.HoldTime = TimeSpan.Zero;
            hold = await Hold(proxy, 4);
            Assert.Equal(Error.Timeout, (await proxy.Checkout(hold.ReservationId, false)).Error);
            Assert.Equal(0, (await proxy.GetTeeTimeDetail(slot.Time, null, 1, 4, "18")).Error.Number);
        }

        [Fact]
        public async Task CheckoutByBalanceNeedsTheBalance()
        {
            var proxy = await SignUp("wallet@example.com");
            var hold = await Hold(proxy, 1);
            Assert.Equal(Error.InsufficientBalance, (await proxy.Checkout(hold.ReservationId, true)).Error);

            var order = await proxy.BuildReloadOrder((await proxy.GetReloadInfo()).ReloadAmounts.Last());
            await proxy.ReloadCheckout(order.OrderId, order.PaymentSource, null, null);
            var done = await proxy.Checkout(hold.ReservationId, true);
            Assert.Equal(0, done.Error.Number);
            Assert.Equal(done.AmountDueOnline, done.MibeTecMerchantAdjustments.Single().Amount);
            Assert.Equal(order.NewBalance - done.AmountDueOnline, (await proxy.GetMibeTecBalance()).Balances.TotalBalance);
        }

        [Fact]
        public async Task GiftReachesTheBuddyWithTheIncentive()
        {
            var buddy = await SignUp("buddy@example.com", false);
            var proxy = await SignUp("giver@example.com");
            var order = await proxy.BuildReloadOrder((await proxy.GetReloadInfo()).ReloadAmounts.First());
            await proxy.ReloadCheckout(order.OrderId, order.PaymentSource, null, null);
            var buddyId = (await proxy.AddBuddy("buddy@example.com", "Sam", "Buddy", "Sammy")).Buddies.Single().Id;

            var getting = (await proxy.GetGiftIncentiveAmount(10)).Amount;
            Assert.True(getting > 10);
            Assert.Equal(0, (await proxy.Gift(buddyId, 10, "Lunch on me")).Error.Number);
            Assert.Equal(getting, (await buddy.GetMibeTecBalance()).Balances.TotalBalance);
            var received = (await buddy.GetTransactions(1)).Transactions.Single();
            Assert.Equal("Gift Received", received.Type);
            Assert.Equal("Lunch on me", received.GiftMessage);
            Assert.Equal(Error.InsufficientBalance, (await proxy.Gift(buddyId, 1000, "")).Error);
        }

        [Fact]
        public async Task MessagesAddedMeanwhileAreUnreadUntilRead()
        {
            var proxy = await SignUp("reader@example.com", false);
            var added = server.State.AddMessage("Course closed", "Frost delay until 10 AM.");
            var messages = await proxy.GetMessages(1);
            Assert.Equal(added.Id, messages.Messages.Single().Id);
            Assert.Equal(messages.TotalMesssageCount, messages.UnreadMessagesCount);

            await proxy.UpdateReadMessages(new System.Collections.Generic.List<int> { added.Id });
            Assert.Equal(messages.UnreadMessagesCount - 1, (await proxy.GetMessages(1)).UnreadMessagesCount);
        }
    }
}
