/*
 * Android entry activity. On creation it checks Google Play Services and starts Xamarin.Forms and
 * the timer plugin. On the first run in a process, it registers the platform services in the XLabs
 * resolver. It then adjusts emulator screen density and loads the shared app. The static MyApp
 * lets the Firebase messaging service reach the running app.
 */
namespace MibeTecDroid

{
	using Android.App;

	using Android.Content.PM;

	using Android.Gms.Common;

	using Android.OS;

	using Android.Util;

	using Firebase.Iid;

	using MibeTec.Droid;

	using PCLStorage;

	using ELMEREN.MibeTec.Models;



	using System.Globalization;


	using System.Threading;


	using XLabs.Ioc;

	using XLabs.Platform.Device;

	using XLabs.Platform.Services;

	using XLabs.Platform.Services.Geolocation;

	using Xamarin.Forms.Platform.Android;

	[Activity(Label = "MibeTec", 

		Exported = true,

		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,

		ScreenOrientation = ScreenOrientation.Portrait)]

	public class MainActivity : FormsApplicationActivity

	{


		bool MessageProcessed;

		public bool IsGooglePlayAvailable { get; set; }
		public static MibeTec.App MyApp { get; set; }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			if (Intent.Extras != null)

			{

				foreach (var key in Intent.Extras.KeySet())

				{

					var value = Intent.Extras.GetString(key);

					Log.Debug("MainActivity", "Key: {0} Value: {1}", key, value);

				}

			}

			// Only the availability flag is kept; the message text is not used here.
			var (isGooglePlayAvailable, errorMsg) = CheckGooglePlay();

			IsGooglePlayAvailable = isGooglePlayAvailable;
			Notify notify = new Notify(this);
			// Forms must be initialised before MibeTec.App is created and loaded at the end of
			// OnCreate.
			global::Xamarin.Forms.Forms.Init(this, bundle);
			AdvancedTimer.Forms.Plugin.Droid.AdvancedTimerImplementation.Init();

			// The resolver stays set when the activity is recreated, so later OnCreate calls skip
			// this block and the registered Notify keeps pointing at the first activity.
			if (!Resolver.IsSet)

			{

				var resolverContainer = new SimpleContainer();

				resolverContainer.Register<IDevice>(t => AndroidDevice.CurrentDevice);

				resolverContainer.Register<IDisplay>(t => t.Resolve<IDevice>().Display);

				resolverContainer.Register<INetwork>(t => t.Resolve<IDevice>().Network);

				var httpfactory = new androidModernHttpClientFactory();
				resolverContainer.Register<MibeTecServiceProxy.iModernHttpClientFactory>(t => httpfactory);

				APIInfo apiInfo = AppInfo.GetAppInfo();
				// The culture is applied only to the current thread.
				if (apiInfo.Culture != null)
					Thread.CurrentThread.CurrentCulture = new CultureInfo(apiInfo.Culture);

				ShowMap showMap = new ShowMap();
				LocationDummy dummyLoc = new LocationDummy();
				var msg = new Messages();
				var phone = new Phone();
				resolverContainer.Register<IAPIInfo>(t => apiInfo);
				resolverContainer.Register<IShowMap>(showMap);
				resolverContainer.Register<IGeolocator>(dummyLoc);
				resolverContainer.Register<IMessages>(msg);
				resolverContainer.Register<IPhone>(phone);
				resolverContainer.Register<INotify>(notify);
				resolverContainer.Register<ISetBadge>(new Badge());

				Resolver.SetResolver(resolverContainer.GetResolver());

			}

			var dp = Android.App.Application.Context.Resources.DisplayMetrics;

			int densityDpi = (int)dp.DensityDpi;

			// Example: with DensityDpi 480 and Xdpi 160, 480 / 160 = 3, which is above 2, so both
			// Xdpi and Ydpi become 480.
			if (Build.Manufacturer == "VS Emulator" && densityDpi / dp.Xdpi > 2f)
			{
				dp.Xdpi = densityDpi;
				dp.Ydpi = densityDpi;
			}
			// Each OnCreate replaces the static MyApp, so the messaging service forwards to the
			// newest app.
			MyApp = new MibeTec.App();
			LoadApplication(MyApp);
		}
		protected override void OnResume()
		{
			// Reads and logs the current token on every resume.
			var refreshedToken = FirebaseInstanceId.Instance.Token;
			Log.Debug("FirebaseIID", "Refreshed token: " + refreshedToken);
			base.OnResume();
		}
		public (bool, string) CheckGooglePlay()
		{
			string msg = "";
			// Check to see if any version of GooglePlayServices is installed
			GoogleApiAvailability apiAvailability = GoogleApiAvailability.Instance;
			int resultCode = apiAvailability.IsGooglePlayServicesAvailable(this);
			// Any result other than Success returns false. A user-resolvable error keeps the
			// activity open with the error text; any other error also closes the activity through
			// Finish.
			if (resultCode != ConnectionResult.Success)
			{
				if (apiAvailability.IsUserResolvableError(resultCode))
					msg = apiAvailability.GetErrorString(resultCode);
				else
				{
					msg = "This device is not supported";
					Finish();
				}
				return (false, msg);
			}
			msg = "Google Play Services is available.";
			return (true, msg);
		}
	}
	/// <summary>
	/// Holds the activity that created it; RegisterForNotify does nothing on Android.
	/// </summary>
	public class Notify : INotify
	{
		public MainActivity App { get; set; }
		public Notify(MainActivity app)
		{
			App = app;
		}
		public void RegisterForNotify()
		{
		}
	}
}
