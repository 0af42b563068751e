/*
 * A Xamarin.Forms page where the user picks or types a tip amount and sends it as a payment. The
 * pay button is enabled only while the model's tip amount is positive. The constructor builds a
 * TipModel from session names and four preset buttons that share that model, binds it to the page
 * and wires the events. Each time the page appears, RefreshData loads the balance, reformats the
 * amounts, updates the button and then tries to read a position, which a later payment attaches as
 * coordinates.
 */
using MibeTec.Model;
using ELMEREN.MibeTec.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Services.Geolocation;

namespace MibeTec
{
    public partial class Tip : ContentPage
    {
        private TipModel myModel;
        private IGeolocator locator;
        /// <summary>
        /// Stays null until a position lookup succeeds, and a payment made before that sends null
        /// latitude and longitude.
        /// </summary>
        private Position myPosition;

        public Tip()
        {
            // Start Code
            InitializeComponent();

            // Turn Off The Navigation Bar
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            myModel = new TipModel()
            {
                MibeTecDisplayName = Session.MySession.MibeTecDisplayName,
                MibeTecShortName = Session.MySession.MibeTecShortName,
            };
            // The -1 entry marks the other choice: when SelectedAmount turns negative,
            // MyModel_PropertyChanged moves focus to AmountDueEntry so the user can type a value.
            myModel.Buttons = new List<TipAmountButtonModel>()
            {
                new TipAmountButtonModel() { TipAmount = 2, Model = myModel },
                new TipAmountButtonModel() { TipAmount = 5, Model = myModel },
                new TipAmountButtonModel() { TipAmount = 10, Model = myModel },
                new TipAmountButtonModel() { TipAmount = -1, Model = myModel },     // OTHER
            };
            this.BindingContext = myModel;

            // Pay Button Clicked
            PayButton.Clicked += PayButton_Clicked;

            ReloadButton.Clicked += ReloadButton_Clicked;

            locator = Resolver.Resolve<IGeolocator>();

            myModel.PropertyChanged += MyModel_PropertyChanged;
        }

        private void MyModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to AmountText re-check the pay button, so typed input updates it as the
            // user edits.
            if (e.PropertyName == "AmountText")
            {
                EnableDisableButton();
            }
            if (e.PropertyName == "SelectedAmount" && myModel.SelectedAmount < 0)
            {
                AmountDueEntry.Focus();
            }
        }

        private void EnableDisableButton()
        {
            if (myModel.TipAmount > 0)
            {
                PayButton.IsEnabled = true;
                PayButton.BackgroundColor = Color.White;
            }
            else
            {
                PayButton.IsEnabled = false;
                var grayColor = Color.Gray;
                // On iOS the disabled background is a lighter hex gray, while other platforms keep
                // Color.Gray.
                if (Device.RuntimePlatform == Device.iOS)
                    grayColor = Color.FromHex("DDDDDD");
                PayButton.BackgroundColor = grayColor;
            }
        }

        private async void PayButton_Clicked(object sender, EventArgs e)
        {
            // Each coordinate is converted to decimal only when a position was obtained; otherwise
            // both stay null.
            decimal? latitude = myPosition == null ? (decimal?)null : (decimal)myPosition.Latitude;
            decimal? longitude = myPosition == null ? (decimal?)null : (decimal)myPosition.Longitude;

            // Send Payment
            myModel.IsWaiting = true;
            var result = await Global.Instance.ServiceProxy.Payment(0, myModel.TipAmount, latitude, longitude, "");
            // IsWaiting is cleared before the result is checked, so the busy state ends on both
            // success and error. On error the page stays open.
            myModel.IsWaiting = false;
            if (result.Error != Error.None)
            {
                await this.DisplayErrors(result.Error);
                return;
            }

            // Display Ok
            await DisplayAlert("Success", "Tip Sent!", "OK");

            // Pop Back To Home Page
            await Navigation.PopAsync();
        }

        private async void ReloadButton_Clicked(object sender, EventArgs e)
        {
            NavigationHelpers.PopToPage = this;
            await Navigation.PushAsync(new Reload());
        }

        private void Entry_UnFocused(object sender, FocusEventArgs e)
        {
            myModel.ReformatAmounts();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await RefreshData();
        }

        public async Task RefreshData()
        {
            // Get MibeTec Balance
            myModel.IsWaiting = true;
            var balanceResult = await Global.Instance.ServiceProxy.GetMibeTecBalance();
            // On a balance error, waiting is cleared and the method returns early, so the button
            // state and position are not updated.
            if (balanceResult.Error != Error.None)
            {
                myModel.IsWaiting = false;
                await this.DisplayErrors(balanceResult.Error);
                return;
            }

            // Set The Model
            myModel.AccountBalance = balanceResult.Balances.TotalBalance;

            myModel.RefreshBalance();
            myModel.ReformatAmounts();

            // Enable Disable Button
            EnableDisableButton();

            myModel.IsWaiting = false;

            // Get Position
            try
            {
                // The lookup runs after IsWaiting is cleared, with a timeout of 5000. Any
                // exception is swallowed, which leaves myPosition at its previous value.
                myPosition = await locator.GetPositionAsync(5000);
            }
            catch { }
        }
    }
}
