/*
 * Tests ServerProxy on its own: a LocalHandler takes the place of the network, and the proxy's
 * alert and sign-out callbacks are captured into fields. Each test builds a proxy with NewProxy,
 * sets how the handler answers or fails, and then checks what the handler received, what came back
 * and which callbacks ran. xUnit creates a new instance of this class for each test, so the
 * handler, alerts and sign-out count start fresh every time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ELMEREN.MibeTec.Models;
using MibeTecServiceProxy;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// The rules of ServerProxy that every job rests on, with the server side answered by a local
	/// message handler.
	/// </summary>
	public class ServerProxyTests
	{
		/// <summary>
		/// Records the path and body of each request before answering. Setting Throw makes the send
		/// fail, and Answer picks the JSON returned for a path. By default that is a response with
		/// error number 0.
		/// </summary>
		class LocalHandler : HttpMessageHandler
		{
			public Func<string, string> Answer = url => "{\"Error\":{\"Number\":0}}";
			public Exception Throw;
			public List<string> Urls = new List<string>();
			public List<string> Bodies = new List<string>();

			protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
			{
				Urls.Add(request.RequestUri.AbsolutePath);
				// The body is read before Throw is checked, so failed sends are recorded too.
				Bodies.Add(request.Content.ReadAsStringAsync().Result);
				if (Throw != null)
					throw Throw;
				return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(Answer(request.RequestUri.AbsolutePath), Encoding.UTF8, "application/json") });
			}
		}

		readonly LocalHandler handler = new LocalHandler();
		readonly List<string> alerts = new List<string>();
		/// <summary>
		/// Counts calls to SignOutAction.
		/// </summary>
		int signOuts;

		/// <summary>
		/// Wires the proxy to this test's handler and capture fields, with a new API Guid each
		/// time.
		/// </summary>
		ServerProxy NewProxy()
		{
			return new ServerProxy {
				APIInfo = new APIInfo { MajorVersion = 2, AppId = 514, MinorVersion = 11.0m, Guid = Guid.NewGuid() },
				MessageHandler = handler,
				DisplayAlert = (title, message, cancel) => { alerts.Add(title + ": " + message); return Task.CompletedTask; },
				SignOutAction = () => signOuts++,
			};
		}

		[Fact]
		public async Task CacheableAnswerIsServedAgainUntilItsTimeoutRunsOut()
		{
			var proxy = NewProxy();
			// A 300 ms cache lifetime set on the request itself. The delay below waits 400 ms,
			// long enough for it to run out.
			var request = new GetFacilityInfoRequest { Timeout = TimeSpan.FromMilliseconds(300) };

			await proxy.GetResponse<FacilityInfoResponse>("facility", "GetFacilityInfo", request);
			var second = await proxy.GetResponse<FacilityInfoResponse>("facility", "GetFacilityInfo", request);
			Assert.Single(handler.Urls);
			// The second call is answered from the cache without a request, and is flagged
			// FromCache.
			Assert.True(second.FromCache);

			await Task.Delay(400);
			await proxy.GetResponse<FacilityInfoResponse>("facility", "GetFacilityInfo", request);
			Assert.Equal(2, handler.Urls.Count);
		}

		[Fact]
		public async Task FailedAnswerIsNeverServedFromTheCache()
		{
			var proxy = NewProxy();
			handler.Answer = url => "{\"Error\":{\"Number\":2,\"Description\":\"Invalid Facility or Destribution Channel\"}}";

			var first = await proxy.GetFacilityInfo();
			var second = await proxy.GetFacilityInfo();

			// An error answer (number 2) is returned to the caller but not stored, so the second
			// call goes to the server again.
			Assert.Equal(2, first.Error.Number);
			Assert.False(second.FromCache);
			Assert.Equal(2, handler.Urls.Count);
		}

		[Fact]
		public async Task ClearCacheOfOneTypeDropsOnlyThatType()
		{
			var proxy = NewProxy();
			await proxy.GetFacilityInfo();
			await proxy.GetWeather();

			proxy.ClearCache<WeatherResponse>();
			await proxy.GetFacilityInfo();
			await proxy.GetWeather();

			// The last path segment names the call. Only GetWeather is fetched again after its
			// type is cleared.
			Assert.Equal(new[] { "GetFacilityInfo", "GetWeather", "GetWeather" }, handler.Urls.ConvertAll(u => u.Substring(u.LastIndexOf('/') + 1)));
		}

		[Fact]
		public async Task RequestMissingARequiredFieldIsRefusedWithoutReachingTheServer()
		{
			var proxy = NewProxy();

			// A null password fails the proxy's own check, which returns a validation error
			// without sending anything.
			var response = await proxy.Login("player@example.com", null);

			Assert.Equal(Error.ValidationError.Number, response.Error.Number);
			Assert.Equal("Password Required", response.Error.ValidationText);
			Assert.Empty(handler.Urls);
		}

		/// <summary>
		/// The first number fails the Luhn check in its last digit, and month 13 is out of range.
		/// Both are refused locally.
		/// </summary>
		[Theory]
		[InlineData("4111111111111112", 12, "Invalid card number specified")]
		[InlineData("4111111111111111", 13, "Invalid Exp Month")]
		public async Task CardThatCannotBeSavedIsRefusedWithoutReachingTheServer(string number, int month, string message)
		{
			var proxy = NewProxy();

			var response = await proxy.SaveCreditCard(number, month, DateTime.UtcNow.Year + 2, "Pat", "Golfer", "97401");

			Assert.Equal(Error.ValidationError.Number, response.Error.Number);
			Assert.Equal(message, response.Error.ValidationText);
			Assert.Empty(handler.Urls);
		}

		[Fact]
		public async Task RegisterDeviceSendsTheDeviceIdItIsGiven()
		{
			var proxy = NewProxy();

			await proxy.RegisterDevice("phone-0001_514", "Acme", "Phone", "14", "");

			// The device id is sent exactly as given, with no part added or removed.
			Assert.Contains("\"DeviceId\":\"phone-0001_514\"", Assert.Single(handler.Bodies));
		}

		[Fact]
		public async Task InvalidTokenAnswerSignsTheCustomerOut()
		{
			var proxy = NewProxy();
			handler.Answer = url => "{\"Error\":{\"Number\":35,\"Description\":\"Invalid Authentification Token\"}}";

			var response = await proxy.GetCustomerInfo();

			// Error 35 is returned to the caller and also triggers one sign-out.
			Assert.Equal(35, response.Error.Number);
			Assert.Equal(1, signOuts);
		}

		[Theory]
		[InlineData(false, 99, "Error: Error occurred accessing server, try again later.")]
		[InlineData(true, 98, "Offline: Network error, may be offline.")]
		public async Task TransportFailureComesBackAsAnErrorWithItsAlert(bool webException, int number, string alert)
		{
			var proxy = NewProxy();
			// An HttpRequestException gives error 99 with an "Error" alert. A WebException gives
			// 98 with an "Offline" alert.
			handler.Throw = webException ? new WebException("The remote name could not be resolved") : new HttpRequestException("Connection refused");

			var response = await proxy.GetWeather();

			Assert.Equal(number, response.Error.Number);
			Assert.Equal(new[] { alert }, alerts);
		}

		[Fact]
		public void TwoDigitCardYearsBecomeFourDigitYearsInTheWindowEndingTenYearsAhead()
		{
			var proxy = NewProxy();
			int now = DateTime.UtcNow.Year;

			Assert.Equal(now + 10, proxy.GetFourDigitYear((now + 10) % 100));
			// Two-digit years map into the hundred years that end ten years from now. The value
			// equal to now + 11 mod 100 falls just outside that window, so it maps a century back:
			// now + 11 − 100 = now − 89. A four-digit year passes through unchanged.
			Assert.Equal(now - 89, proxy.GetFourDigitYear((now + 11) % 100));
			Assert.Equal(2031, proxy.GetFourDigitYear(2031));
		}
	}
}
