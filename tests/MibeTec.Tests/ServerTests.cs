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

    /// <summary>
    /// What no page test reaches: ServerProxy.Checkout hands the payment choice on to the server.
    /// </summary>
    [Collection("App")]
    public class ServerTests : IDisposable
    {
        readonly MibeTecServerHost server = MibeTecServerHost.Start();

        public ServerTests()
        {
            Environment.SetEnvironmentVariable("MIBETEC_SERVER_URL", server.Url);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public async Task CheckoutByBalanceNeedsTheBalance()
        {
            // This facility's AppInfo (003 AppInfo.cs).
            var proxy = new ServerProxy
            {
                APIInfo = new APIInfo { AppId = 514, Guid = new Guid("f73d9d8a-1f75-4292-bcb9-b274d0f7d298"), MajorVersion = 2, MinorVersion = 11.0M },
                DeviceId = "test-device-0001",
                MessageHandler = new HttpClientHandler(),
                DisplayAlert = (title, message, button) => Task.CompletedTask,
                SignOutAction = () => { }
            };
            var login = await proxy.CreateAccount("wallet@example.com", "Pat", "Golfer", "secret1");
            proxy.CustomerInfo = new CustomerKeyInfo { CustomerId = login.CustomerGuid, EmailAddress = "wallet@example.com", AuthenticationToken = login.AuthentificationToken };
            Assert.Equal(0, (await proxy.SaveCreditCard("4111 1111 1111 1111", 12, DateTime.Now.Year + 2, "Pat", "Golfer", "97477")).Error.Number);
            var slot = (await proxy.GetTeeTimes(DateTime.Today.AddDays(1))).TeeTimes.First(t => t.GroupSize == "1-4");
            var hold = await proxy.HoldTeeTime(slot.TeeDateTime, slot.TeeTimeId, slot.CourseId, 1, slot.ValidPrices[0].PriceColumnId);

            Assert.Equal(Error.InsufficientBalance, (await proxy.Checkout(hold.ReservationId, true)).Error);
        }
    }
}
