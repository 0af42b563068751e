/*
 * The application root keeps a static reference to itself and applies global label, button and
 * entry styles in its constructor. At start it picks the first page by whether the session holds
 * customer info. An incoming notification clears two cached responses, then on the main thread
 * optionally shows an alert and broadcasts a "Notification" message. On resume the whole cache is
 * cleared and notifications are re-registered, unless start-up or a registration is under way.
 * SetPushToken stores the token in the session and registers the device with the service.
 */
using System;
using System.Threading.Tasks;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;


namespace MibeTec
{

	public class App : Application
	{
		public static App CurrentApp { get; set; }
		public bool IsRegistering { get; set; }
		public bool IsStarting { get; set; } = true;
		/// <summary>
		/// The cast throws InvalidCastException whenever MainPage is another page type, such as
		/// AccountSetup after SignOut or for a signed-out start.
		/// </summary>
		public TabMain TabMain
		{
			get
			{
				return (TabMain)MainPage;
			}
		}

		public void ReceiveNotification(string notification, bool showMessage)
		{
			Global.Instance.ServiceProxy.ClearCache<AppMessagesResponse>(); // reset cache for app messages
			Global.Instance.ServiceProxy.ClearCache<MibeTecBalanceResponse>();

			if (showMessage)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					DisplayNotification(notification); // diplays the message in an alert popup on top of whatever screen is displayed
				});
			}

			// The message is sent whether or not the alert is shown, so subscribers can reload the
			// responses whose cache was just cleared.
			Device.BeginInvokeOnMainThread(() => 
    		{
				MessagingCenter.Send<App>(this, "Notification");
			});
		}

		public async void DisplayNotification(string message)
		{
			await MainPage.DisplayAlert("Notification", message, "Cancel");
		}

		/// <summary>
		/// Signed-in state rests only on CustomerInfo, so clearing it in SignOut makes this false.
		/// </summary>
		public bool IsSignedIn
		{
			get
			{
				return Session.MySession.CustomerInfo != null;
			}
		}

		public void SignOut ()
		{
			Session.MySession.CustomerInfo = null;
			Session.MySession.BuddyInfo = null;

			CurrentApp.MainPage = new AccountSetup();
		}

		void SetGlobalStyles ()
		{
			Resources = new ResourceDictionary ();

			double stdLblSize = 0;
			double smLblSize = 0;

			// iOS uses fixed sizes of 14 and 11, Android uses the named Medium and Small label
			// sizes, and every other platform uses 24 for both.
			switch (Device.RuntimePlatform) {
			case Device.iOS: 
				stdLblSize = 14;
				smLblSize = 11;
				break;
			case Device.Android:
				stdLblSize = Device.GetNamedSize (NamedSize.Medium, typeof(Label));
				smLblSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
				break;

			default:
				stdLblSize = 24;
				smLblSize = 24;
				break;
			}


			// styles for labels
			var stdLabelStyle = new Style (typeof (Label)) {
				Setters = { 
					new Setter () { Property = Label.TextColorProperty, Value = Color.White }
				}
			};

			var medLabelStyle = new Style (typeof(Label)) {
				Setters =  {
					new Setter () {Property = Label.TextColorProperty, Value = Color.White },
					new Setter () { Property = Label.FontSizeProperty, Value = stdLblSize}
				}
			};

			var smallLabelStyle = new Style (typeof(Label)) {
				Setters = {
					new Setter() {Property = Label.TextColorProperty, Value = Color.White},
					new Setter() {Property = Label.FontSizeProperty, Value = smLblSize }
				}
			};

			// A style added without a key is implicit and applies to every Label that has no
			// explicit Style; the keyed "mediumLabel" and "smallLabel" styles apply only where
			// they are referenced.
			Resources.Add(stdLabelStyle);

			Resources.Add ("mediumLabel", medLabelStyle);
			Resources.Add ("smallLabel", smallLabelStyle);

			var buttonTransparentStyle = new Style (typeof (Button)) {
				Setters = {
					new Setter () { Property = Button.BorderRadiusProperty, Value = 1 },
					new Setter () { Property = Button.BorderWidthProperty, Value = 1.5 },
					new Setter () { Property = Button.BorderColorProperty, Value = Color.White },
					new Setter () { Property = Button.TextColorProperty, Value = Color.White },
					new Setter () { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent }
				}
			};

			Resources.Add (buttonTransparentStyle);

			// style for wide text entry
			if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android) {
				var wideTextEntry = new Style (typeof (MibeTec.Controls.ExtendedEntry)) {
					Setters =
					{
						new Setter () { Property = Entry.BackgroundColorProperty, Value = Color.Black.MultiplyAlpha (0.4)},
						new Setter () { Property = Entry.TextColorProperty, Value = Color.White }, // text
						new Setter () { Property = XLabs.Forms.Controls.ExtendedEntry.PlaceholderTextColorProperty, Value = Color.White.MultiplyAlpha (0.5) } // placeholder
					}
				};

				Resources.Add (wideTextEntry);
			}
		}


		public App ()
		{
			CurrentApp = this;

			SetGlobalStyles ();
		}


		public async Task<bool> SetPushToken (string pushToken)
		{
			var device = Resolver.Resolve<IDevice>();



			Session.MySession.PushToken = pushToken;

			string deviceId = Global.Instance.ServiceProxy.DeviceId;



			// An empty string is sent when no push token is set, so the device is still
			// registered.
			var response = await Global.Instance.ServiceProxy.RegisterDevice (deviceId, device.Manufacturer, device.Name, device.FirmwareVersion, Session.MySession.PushToken ?? "");

			// Success means the service returned error number 0.
			return response.Error.Number == 0;
		}

		protected override void OnStart ()
		{
			Resolver.Resolve<IDevice>();


			// Handle when your app starts

			IsStarting = true;
			// IsStarting stays true until the start page is chosen; OnResume checks it so it does
			// not register for notifications during start-up.
			if (IsSignedIn) {
				MainPage = new TabMain ();
			} else {
				
				MainPage = new AccountSetup ();

			}
			IsStarting = false;
		}

		protected override async void OnSleep ()
		{
			// Handle when your app sleeps



			await Xamarin.Forms.Application.Current.SavePropertiesAsync ();
		}

		protected override void OnResume()
		{
			// Handle when your app resumes

			Global.Instance.ServiceProxy.ClearCache (); // we need to wipe the cache anytime we resume

			// The IsRegistering flag is set only around the synchronous RegisterForNotify call, so
			// it blocks a second registration that starts during that call.
			if (!IsStarting && !IsRegistering) {
				IsRegistering = true;
				Resolver.Resolve<INotify> ().RegisterForNotify ();
				IsRegistering = false;
			}

		}
	}
}
