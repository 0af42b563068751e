using System;
using System.IO;
using System.Linq;
using ELMEREN.MibeTec.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using MibeTecServer;
using MibeTecServiceProxy;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// The server started in-process on a free port of 127.0.0.1, and the app started against it
	/// through MainActivity on the Android stand-in, as the handset starts it. One for all UI
	/// tests: they drive it through Screen (tap, type, row, answer, ...) in turn.
	/// </summary>
	public class AppFixture : IDisposable
	{
		readonly WebApplication web;

		public AppFixture()
		{
			DataDir = Directory.CreateTempSubdirectory("mibetec-tests-").FullName;
			var builder = WebApplication.CreateBuilder();
			builder.WebHost.UseUrls("http://127.0.0.1:0");
			builder.Logging.ClearProviders();
			web = builder.Build();
			State = new State(Seed.Load());
			Program.Map(web, State);
			web.StartAsync().GetAwaiter().GetResult();
			ServerUrl = web.Urls.First();
			Environment.SetEnvironmentVariable("MIBETEC_SERVER_URL", ServerUrl);
			Environment.SetEnvironmentVariable("MIBETEC_DATA_DIR", DataDir);
			Screen = Screen.Launch<MibeTecDroid.MainActivity>();
			Launched = Screen.Page;
		}

		public State State { get; }
		public string ServerUrl { get; }
		public string DataDir { get; }
		public Screen Screen { get; }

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
		/// Asks the server what it holds, as the app would ask it (controller/method).
		/// </summary>
		public T Ask<T>(string controller, string method, RequestBase request) where T : ResponseBase
		{
			var answer = Program.Answer(State, State.FacilityGuid.ToString(), controller, method, WebJson.JsonSerialize(request));
			return WebJson.JsonDeserialize<T>(answer);
		}

		public void Dispose()
		{
			Screen.Activity.PerformPause();
			Screen.Activity.PerformStop();
			web.StopAsync().GetAwaiter().GetResult();
			Directory.Delete(DataDir, true);
		}
	}

	[CollectionDefinition("App", DisableParallelization = true)]
	public class AppCollection : ICollectionFixture<AppFixture>
	{
	}
}
