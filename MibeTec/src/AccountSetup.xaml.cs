/*
 * Lets the user choose between signing up and signing in, after first making sure the device is
 * registered with the service and the session's MibeTecEnabled flag is refreshed. OnAppearing runs
 * these two service calls in order, then copies the session flag into the bound model. The model's
 * IsWaiting flag is held true until both calls finish. Both buttons replace the application's main
 * page.
 */
using System;
using Xamarin.Forms;
using MibeTec.Model;
using Plugin.Settings.Abstractions;
using ELMEREN.MibeTec.Models;
using XLabs.Platform.Device;
using XLabs.Ioc;
using XLabs.Platform.Services;
using MibeTec.Controls;


using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;


namespace MibeTec
{
	public partial class AccountSetup : ContentPage
	{		      
		
		/// <summary>
		/// Bound as the page's BindingContext, so the IsWaiting and HasMibeTec values written in
		/// OnAppearing reach the view.
		/// </summary>
		AccountSetupModel myModel;

		public AccountSetup()
		{
			InitializeComponent();

            SignUpButton.Command = new Command(this.PushSignUp);
            SignInButton.Command = new Command(this.PushSignIn);

            myModel = new AccountSetupModel();
			BindingContext = myModel;
		}

      
        protected override async void OnAppearing()
        {
            GlobalPaddingStatic.ApplyPadding(this);

            myModel.IsWaiting = true;    

            //Make sure that we register our device with Token
            if (Session.MySession.RegisteredDeviceId != Global.Instance.ServiceProxy.DeviceId)
            {
                //Register the device first
                var device = Resolver.Resolve<IDevice>();
                // Registration only runs when the stored RegisteredDeviceId differs from the
                // proxy's current id, which covers both a first launch and a changed id.
                var deviceId = Global.Instance.ServiceProxy.DeviceId;

                DeviceRegisterResponse lastResponse;
                // Retries until a non-null response with error number 0 arrives, and each failure
                // waits for the alert to be dismissed. Without a connection the page stays in this
                // loop with IsWaiting true.
                do
                {
                    lastResponse = await Global.Instance.ServiceProxy.RegisterDevice(deviceId, device.Manufacturer, device.Name, device.FirmwareVersion, Session.MySession.PushToken ?? "");
                    if (lastResponse != null && lastResponse.Error.Number == 0)
                    {
                        Session.MySession.RegisteredDeviceId = deviceId;
                    }
                    else
                    {
                        await DisplayAlert("Register Error", "We encountered a problem.  Please check that you have a working internet connection and try again", "Try Again");
                    }
                } while (lastResponse == null || lastResponse.Error.Number != 0);

            }

            var facilityInfo = await Global.Instance.ServiceProxy.GetFacilityInfo();
            // On a service error the previously stored MibeTecEnabled value is kept, so the page
            // falls back to the last known setting.
            if (facilityInfo.Error.Number == 0) {
                Session.MySession.MibeTecEnabled = facilityInfo.MibeTecEnabled;
            }

            myModel.HasMibeTec = Session.MySession.MibeTecEnabled;
            myModel.IsWaiting = false;

            base.OnAppearing();
        }



		public void PushSignUp()
		{
			// Replacing MainPage rather than pushing leaves no back navigation to this page.
			App.CurrentApp.MainPage = new AccountSignUp();
		}

		public void PushSignIn()
		{
			App.CurrentApp.MainPage = new SignIn();
		}
	}
}
