/*
 * A payment page that loads the account balance each time it appears and keeps the pay button
 * enabled only while the model's total is positive. It submits the amount due and tip along with
 * an optional location, and on success it replaces itself with a confirmation page. The
 * constructor wires up the model, its tip buttons and the event handlers. RefreshData fetches the
 * balance, reformats the amounts and then tries to read the position that PayButton_Clicked later
 * sends.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using XLabs.Platform.Services.Geolocation;
using XLabs.Ioc;
using ELMEREN.MibeTec.Models;

namespace MibeTec
{
	public partial class Pay : ContentPage
	{
		MibeTec.Model.PayModel myModel;
		IGeolocator locator;
		Position myPosition;

		public Pay ()
		{
			InitializeComponent ();

			NavigationPage.SetHasNavigationBar (this, false);

			myModel = new Model.PayModel ();

			// MODEL
			myModel.MibeTecDisplayName = Session.MySession.MibeTecDisplayName;
			myModel.MibeTecShortName = Session.MySession.MibeTecShortName;
			// A TipPercent of -1 marks the custom tip choice; MyModel_PropertyChanged moves focus
			// to the tip entry whenever a negative percent is selected.
			myModel.Buttons = new List<Model.TipButtonModel>() {
				new Model.TipButtonModel() { TipPercent = 10, Model = myModel},
				new Model.TipButtonModel() { TipPercent = 15, Model = myModel},
				new Model.TipButtonModel() { TipPercent = 20, Model = myModel},
				new Model.TipButtonModel() { TipPercent = 25, Model = myModel},
				new Model.TipButtonModel() { TipPercent = -1, Model = myModel},
			};
			BindingContext = myModel;

			// EVENTS
			PayButton.Clicked += PayButton_Clicked;

			ReloadButton.Clicked += ReloadButton_Clicked;

			AmountDueEntry.Unfocused += Entry_UnFocused;
			TipEntry.Unfocused += Entry_UnFocused;

			locator = Resolver.Resolve<IGeolocator> ();

			myModel.PropertyChanged += MyModel_PropertyChanged;
		}

		void MyModel_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Total") {
				EnableDisableButton ();
			}

			if (e.PropertyName == "SelectedPercent" && myModel.SelectedPercent < 0) {
				TipEntry.Focus ();
			}
		}

		void EnableDisableButton ()
		{
			// enable or disable button based on model.Total
			if (myModel.Total > 0) {
				PayButton.IsEnabled = true;
				PayButton.BackgroundColor = Color.White;
			} else {
				PayButton.IsEnabled = false;
				var tempColor = Color.Gray;
				// On iOS the disabled color is the lighter DDDDDD instead of Color.Gray.
				if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS) {
					tempColor = Color.FromHex ("DDDDDD");
				}
				PayButton.BackgroundColor = tempColor;
			}
		}

		async void PayButton_Clicked (object sender, EventArgs e)
		{
			// myPosition stays null until RefreshData gets a fix within 5 seconds, so latitude and
			// longitude are sent as null when no position is known.
			var latitude = (decimal?)myPosition?.Latitude;
			var longitude = (decimal?)myPosition?.Longitude;
			myModel.IsWaiting = true;
			var response = await Global.Instance.ServiceProxy.Payment (myModel.AmountDue, myModel.TipAmount, latitude, longitude, "");
			myModel.IsWaiting = false;

			if (response.Error != Error.None) {
				await this.DisplayErrors (response.Error);
				return;
			}

			var confirmationModel = new Model.ConfirmationModel () {
				AmountDue = myModel.AmountDue,
				TipAmount = myModel.TipAmount,
				CompleteDate = DateTime.Now,
				CollectedBy = "",
			};
			var confirmation = new Confirmation (confirmationModel);
			await Navigation.PushAsync (confirmation);

			// The payment page is removed after the confirmation is pushed, so going back from the
			// confirmation skips this page.
			Navigation.RemovePage (this);
		}

		async void ReloadButton_Clicked (object sender, EventArgs e)
		{
			NavigationHelpers.PopToPage = this;
			await Navigation.PushAsync (new Reload ());
		}

		void Entry_UnFocused (object sender, FocusEventArgs e)
		{
			myModel.ReformatAmounts ();
		}

		protected async override void OnAppearing ()
		{
			base.OnAppearing ();

			// RefreshData runs on every appearance, so returning from the reload page fetches the
			// balance again.
			await RefreshData ();
		}

		public async System.Threading.Tasks.Task RefreshData ()
		{
			myModel.IsWaiting = true;
			var balanceResponse = await Global.Instance.ServiceProxy.GetMibeTecBalance ();
			if (balanceResponse.Error != Error.None) {
				myModel.IsWaiting = false;

				await this.DisplayErrors (balanceResponse.Error);
			} else {
				myModel.AccountBalance = balanceResponse.Balances.TotalBalance;
				myModel.RefreshBalance ();
				myModel.ReformatAmounts ();
				EnableDisableButton ();
				myModel.IsWaiting = false;
				// Location failures, including the 5000 ms timeout, are swallowed; myPosition then
				// keeps its previous value, which may be null.
				try {
					myPosition = await locator.GetPositionAsync (timeoutMilliseconds: 5000);
				} catch (Exception) {
				}
			}
		}
	}
}
