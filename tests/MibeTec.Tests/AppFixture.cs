using System;
using System.IO;
using ELMEREN.MibeTec.Models;
using MibeTecServer;
using MibeTecServiceProxy;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XLabs.Platform.Device;

namespace MibeTec.Tests
{
	/// <summary>
	/// The server started in-process on a free port of 127.0.0.1, and the app started against it
	/// through MainActivity on the Android stand-in, as the handset starts it. One for all UI
	/// tests: they drive it through Screen (Tap, Type, Row, Answer, ...) in turn. The collection
	/// "App" (AppCollection) holds it.
	/// </summary>
	public class AppFixture : IDisposable
	{
		readonly MibeTecServerHost server;
		readonly Screen screen;

		public AppFixture()
		{
			DataDir = Directory.CreateTempSubdirectory("mibetec-tests-").FullName;
			server = MibeTecServerHost.Start();
			Environment.SetEnvironmentVariable("MIBETEC_SERVER_URL", server.Url);
			Environment.SetEnvironmentVariable("MIBETEC_DATA_DIR", DataDir);
			// The wallet's jobs are tried as a build that enables it: set before the first page.
			screen = Screen.Launch<MibeTecDroid.MainActivity>(() => {
				var apiInfo = XLabs.Ioc.Resolver.Resolve<IAPIInfo>();
				apiInfo.MibeTecEnabled = true;
				apiInfo.MibeTecDisplayName = "MibeTec";
				apiInfo.MibeTecShortName = "MibeTec";
			});
			Launched = screen.Page;
		}

		public State State => server.State;
		public string DataDir { get; }

		/// <summary>
		/// The app's screen. Other tests of the collection point MIBETEC_SERVER_URL at servers
		/// of their own, so this points it back at the fixture's server.
		/// </summary>
		public Screen Screen
		{
			get
			{
				Environment.SetEnvironmentVariable("MIBETEC_SERVER_URL", server.Url);
				return screen;
			}
		}

		/// <summary>
		/// The page on screen once the app had settled after its start.
		/// </summary>
		public Page Launched { get; }

		/// <summary>
		/// Brings the app to AccountSetup, signing out as the Me tab's Sign Out does, unless it
		/// is there already.
		/// </summary>
		public void SignedOut()
		{
			if (!(Screen.Page is AccountSetup))
				Screen.Run(() => App.CurrentApp.SignOut());
		}

		/// <summary>
		/// Signs a new player up through AccountSetup and AccountSignUp, skipping the card, and
		/// leaves the app on Home; returns the new account's email address.
		/// </summary>
		public string SignedInAsNew(string firstName = "Pat", string lastName = "Golfer")
		{
			var email = firstName.ToLowerInvariant() + "." + Guid.NewGuid().ToString("N") + "@example.com";
			SignedOut();
			Screen.Tap("SignUpButton");
			Screen.Type("First Name", firstName);
			Screen.Type("Last Name", lastName);
			Screen.Type("Email Address", email);
			Screen.Type("Password", "secret1");
			Screen.Tap("NextButton");
			Screen.Tap("SkipLink");
			return email;
		}

		/// <summary>
		/// Asks the server what it holds, as the app would ask it (controller/method), from this
		/// device, as the customer signed in on it unless the request names one.
		/// </summary>
		public T Ask<T>(string controller, string method, RequestBase request) where T : ResponseBase
		{
			var customer = MibeTec.Session.MySession.CustomerInfo;
			if (request.AuthentificationToken == null && customer != null)
			{
				request.CustomerID = customer.CustomerId;
				request.AuthentificationToken = customer.AuthenticationToken;
			}
			request.DeviceId = request.DeviceId ?? AndroidDevice.CurrentDevice.Id;
			var answer = Program.Answer(State, State.FacilityGuid.ToString(), controller, method, WebJson.JsonSerialize(request));
			return WebJson.JsonDeserialize<T>(answer);
		}

		public void Dispose()
		{
			Screen.Activity.PerformPause();
			Screen.Activity.PerformStop();
			server.Dispose();
			Directory.Delete(DataDir, true);
		}
	}
}
