/*
 * Shows the signed-in customer's profile and links to the account sub-pages. The constructor makes
 * a ProfileModel the binding context and wires a tap on each row to LoadPage with a string key.
 * Each time the page appears, OnAppearing reloads the customer through RefreshData, unless the
 * RunningPopup flag set by LoadPage says to skip it once. SaveButton_Clicked copies the edited
 * model fields into the CustomerInfo that RefreshData loaded, sends it to the service, and reloads
 * when the update succeeds.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ELMEREN.MibeTec.Models;
using XLabs.Ioc;
using XLabs.Platform.Services.Geolocation;
using MibeTec.Model;


namespace MibeTec
{
    public partial class Profile : ContentPage
    {
        /// <summary>
        /// Set before pushing the change-password page so that the next OnAppearing skips the
        /// refresh. OnAppearing then clears it, so the skip happens only once.
        /// </summary>
        bool RunningPopup { get; set; }

        public Profile()
        {
            InitializeComponent();
            // The built-in bar is hidden and the NavBar control supplies the Sign Out button in
            // its place.
            NavigationPage.SetHasNavigationBar(this, false);

            NavBar.ForwardCommand = new Command(SignOut);
            NavBar.ForwardText = "Sign Out";
            NavBar.ShowForwardButton = true;

            // The model is created before binding so that FullName, EmailAddress and HasMibeTec
            // bind from the start.
            ProfileModel = new Model.ProfileModel();
            this.BindingContext = ProfileModel;

            var changePasswordGestureRecognizer = new TapGestureRecognizer();
            // Each row's recognizer calls LoadPage with its CommandParameter. The key must match a
            // LoadPage branch exactly, or the tap does nothing.
            changePasswordGestureRecognizer.Command = new Command<string>(LoadPage);
            changePasswordGestureRecognizer.CommandParameter = "changePassword";
            ChangePassword.GestureRecognizers.Add(changePasswordGestureRecognizer);

            var myTransactionsGestureRecognizer = new TapGestureRecognizer();
            myTransactionsGestureRecognizer.Command = new Command<string>(LoadPage);
            myTransactionsGestureRecognizer.CommandParameter = "myTransactions";
            MyTransactions.GestureRecognizers.Add(myTransactionsGestureRecognizer);

            var myRewardsGestureRecognizer = new TapGestureRecognizer();
            myRewardsGestureRecognizer.Command = new Command<string>(LoadPage);
            myRewardsGestureRecognizer.CommandParameter = "myRewards";
            MyRewards.GestureRecognizers.Add(myRewardsGestureRecognizer);

            var myMembershipsGestureRecognizer = new TapGestureRecognizer();
            myMembershipsGestureRecognizer.Command = new Command<string>(LoadPage);
            myMembershipsGestureRecognizer.CommandParameter = "myMemberships";
            MyMemberships.GestureRecognizers.Add(myMembershipsGestureRecognizer);

            var myReservationsGestureRecognizer = new TapGestureRecognizer();
            myReservationsGestureRecognizer.Command = new Command<string>(LoadPage);
            myReservationsGestureRecognizer.CommandParameter = "myReservations";
            MyReservations.GestureRecognizers.Add(myReservationsGestureRecognizer);

            var editPaymentGestureRecognizer = new TapGestureRecognizer();
            editPaymentGestureRecognizer.Command = new Command<string>(LoadPage);
            editPaymentGestureRecognizer.CommandParameter = "editPayment";
            EditPayment.GestureRecognizers.Add(editPaymentGestureRecognizer);

            var editProfileGestureRecognizer = new TapGestureRecognizer();
            editProfileGestureRecognizer.Command = new Command<string>(LoadPage);
            editProfileGestureRecognizer.CommandParameter = "editProfile";
            EditProfile.GestureRecognizers.Add(editProfileGestureRecognizer);

            var feedbackGestureRecognizer = new TapGestureRecognizer();
            feedbackGestureRecognizer.Command = new Command<string>(LoadPage);
            feedbackGestureRecognizer.CommandParameter = "sendFeedback";
            Feedback.GestureRecognizers.Add(feedbackGestureRecognizer);
        }

        public MibeTec.Model.ProfileModel ProfileModel { get; set; }

        void ChangePasswordTapped()
        {
            RunningPopup = true;
            var changePassword = new ChangePassword();
            Navigation.PushAsync(changePassword);
            return;
        }


        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            // Writes into the CustomerInfo loaded by RefreshData, so a successful load must have
            // happened before saving.
            CustomerInfo.FirstName = ProfileModel.FirstName;
            CustomerInfo.LastName = ProfileModel.LastName;
            // The birthday parts are nullable on the model, and .Value throws if any is unset. Day
            // and month narrow to byte and year to Int16; for example, 1985 fits in Int16.
            CustomerInfo.Birthday.Day = (byte)ProfileModel.BirthdayDay.Value;
            CustomerInfo.Birthday.Month = (byte)ProfileModel.BirthdayMonth.Value;
            CustomerInfo.Birthday.Year = (Int16)ProfileModel.BirthdayYear.Value;
            CustomerInfo.Phone = ProfileModel.Phone;
            CustomerInfo.EmailAddress = ProfileModel.EmailAddress;
            CustomerInfo.PostalCode = ProfileModel.PostalCode;

            var result = await Global.Instance.ServiceProxy.UpdateCustomer(CustomerInfo);
            // On any error the user sees it and the method returns without reloading, so the model
            // keeps the user's unsaved edits.
            if (result.Error != ELMEREN.MibeTec.Models.Error.None)
            {
                await this.DisplayErrors(result.Error);
                return;
            }

            // A reload after success makes the model show the values as the server stored them.
            await RefreshData();
        }

        /// <summary>
        /// The customer record from the last successful RefreshData. SaveButton_Clicked edits and
        /// sends this same object.
        /// </summary>
        public CustomerInfo CustomerInfo { get; set; }

        public void SignOut()
        {
            App.CurrentApp.SignOut();
        }

        protected override async void OnAppearing()
		{
            // Padding is applied on every appearance, not only the first.
            GlobalPaddingStatic.ApplyPadding(this);

            // IsWaiting stays true for the whole method and is cleared at the end, even when the
            // refresh is skipped.
            ProfileModel.IsWaiting = true;
			base.OnAppearing();

            // Switching to Home does not return, so the code below still runs for a signed-out
            // user.
            if (!App.CurrentApp.IsSignedIn)
            {
                App.CurrentApp.TabMain.SwitchToTab(TabPages.Home);
            }

            // For example, when the user returns from ChangePassword the flag is true, so there is
            // no fetch. The flag is then reset, so the next appearance fetches again.
            if (!RunningPopup)
            {
                await RefreshData();
            }

            RunningPopup = false;
            ProfileModel.IsWaiting = false;
        }

        async Task RefreshData()
        {
            // HasMibeTec is taken from the session before the call, so the transactions row's
            // visibility updates even if the fetch fails.
            ProfileModel.HasMibeTec = Session.MySession.MibeTecEnabled;

            var customerInfo = await Global.Instance.ServiceProxy.GetCustomerInfo();

            // The record and the model are replaced only when the error number is 0. On failure
            // the earlier values stay on screen and no message is shown.
            if (customerInfo.Error.Number == 0)
            {
                CustomerInfo = customerInfo.Customer;
                ProfileModel.SetValues(customerInfo.Customer);
            }
        }

        /// <summary>
        /// Declared async void so it fits Command&lt;string&gt;, which means callers cannot await
        /// it. An unmatched name falls through all branches and does nothing. Only the
        /// changePassword branch sets RunningPopup, so coming back from any other page triggers a
        /// refresh.
        /// </summary>
        public async void LoadPage(string pageName)
        {
            if (pageName == "changePassword")
            {
                // The flag is set before the push, because pushing makes this page disappear and
                // its later reappearance must see the flag.
                RunningPopup = true;
                var changePassword = new ChangePassword();
                await Navigation.PushAsync(changePassword);
            }
            else if (pageName == "myTransactions")
            {
                Transactions transactions = new Transactions();
                await Navigation.PushAsync(transactions);

            }
            else if (pageName == "myRewards")
            {
                Rewards r = new Rewards();
                await Navigation.PushAsync(r);

            }
            else if (pageName == "myReservations")
            {
                Reservations myReservation = new Reservations();
                await Navigation.PushAsync(myReservation);

            }
            else if (pageName == "myMemberships")
            {
                var memberships = new Memberships();
                await Navigation.PushAsync(memberships);

            }
            else if (pageName == "editProfile")
            {
                var editProfile = new EditProfile();
                await Navigation.PushAsync(editProfile);
            }

            else if (pageName == "editPayment")
            {
                var editPayment = new EditPayment();
                await Navigation.PushAsync(editPayment);
            }

            else if (pageName == "sendFeedback")
            {
                var feedback = new SendFeedback();
                await Navigation.PushAsync(feedback);
            }

        }
    }
}
