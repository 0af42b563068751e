/*
 * Shows and saves the signed-in customer's profile. When the page appears, RefreshData fetches the
 * customer, stores it in CustomerInfo and copies it into the ProfileModel that the XAML is bound
 * to. The birth date is typed into three separate entries, so their Text is filled by hand. Typing
 * in those entries updates the model and moves focus ahead. Save copies the model back onto
 * CustomerInfo and sends it to the service. ProfileModel.IsWaiting is shared by all of these:
 * while it is true, the date handlers ignore text changes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MibeTec.Model;

namespace MibeTec
{
    public partial class EditProfile : ContentPage 
    {
        private bool RunningPopup { get; set; }

        public ProfileModel ProfileModel { get; set; }
        public ELMEREN.MibeTec.Models.CustomerInfo CustomerInfo { get; set; }

        public EditProfile()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            ProfileModel = new ProfileModel();
            BindingContext = ProfileModel;

            BirthMonth.TextChanged += new EventHandler<TextChangedEventArgs>(BirthMonth_TextChanged);
            BirthDay.TextChanged += new EventHandler<TextChangedEventArgs>(BirthDay_TextChanged);
            BirthYear.TextChanged += new EventHandler<TextChangedEventArgs>(BirthYear_TextChanged);
            SaveButton.Clicked += new EventHandler(SaveButton_Clicked);
        }

        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            // Without the customer RefreshData loads there is nothing to save the edits onto.
            if (CustomerInfo == null)
                return;

            ProfileModel.IsWaiting = true;

            CustomerInfo.FirstName = ProfileModel.FirstName;
            CustomerInfo.LastName = ProfileModel.LastName;
            // A blank date field is null in the model, so GetValueOrDefault stores 0 for it.
            CustomerInfo.Birthday.Day = (byte)ProfileModel.BirthdayDay.GetValueOrDefault();
            CustomerInfo.Birthday.Month = (byte)ProfileModel.BirthdayMonth.GetValueOrDefault();
            CustomerInfo.Birthday.Year = (short)ProfileModel.BirthdayYear.GetValueOrDefault();
            CustomerInfo.Phone = ProfileModel.Phone;
            CustomerInfo.EmailAddress = ProfileModel.EmailAddress;
            CustomerInfo.PostalCode = ProfileModel.PostalCode;

            var result = await Global.Instance.ServiceProxy.UpdateCustomer(CustomerInfo);
            // The busy flag is cleared before the result is checked, so it does not stay on when
            // an error is shown.
            ProfileModel.IsWaiting = false;
            // Any error, such as an email address already in use, keeps the page open with what
            // was typed.
            if (result.Error != ELMEREN.MibeTec.Models.Error.None)
            {
                await this.DisplayErrors(result.Error);
                return;
            }

            // The page closes only after the service has accepted the update.
            await Navigation.PopAsync();
        }

        protected async override void OnAppearing()
        {
            // Raised before base.OnAppearing so that no date event fires while the model is being
            // filled.
            ProfileModel.IsWaiting = true;
            base.OnAppearing();
            if (!App.CurrentApp.IsSignedIn)
                App.CurrentApp.TabMain.SwitchToTab(TabPages.Home);
            if (!RunningPopup)
                await RefreshData();
            RunningPopup = false;
            ProfileModel.IsWaiting = false;
        }

        private async System.Threading.Tasks.Task RefreshData()
        {
            ProfileModel.IsWaiting = true;
            ProfileModel.HasMibeTec = Session.MySession.MibeTecEnabled;
            var response = await Global.Instance.ServiceProxy.GetCustomerInfo();
            // On error CustomerInfo keeps its earlier value, which is null on the first load, so
            // Save then does nothing.
            if (response.Error.Number == 0)
            {
                CustomerInfo = response.Customer;
                
                ProfileModel.SetValues(response.Customer);
            }

            // Setting Text raises TextChanged, but IsWaiting is still true, so the handlers return
            // without parsing again.
            BirthDay.Text = ProfileModel.BirthdayDay?.ToString() ?? "";
            BirthMonth.Text = ProfileModel.BirthdayMonth?.ToString() ?? "";
            BirthYear.Text = ProfileModel.BirthdayYear?.ToString() ?? "";

            ProfileModel.IsWaiting = false;
        }

        private void BirthMonth_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips text that RefreshData sets in code.
            if (ProfileModel.IsWaiting)
                return;

            int val = 0;

            // Clearing the field clears the month, which Save then turns into 0.
            if ((BirthMonth.Text?.Length ?? 0) == 0)
            {
                ProfileModel.BirthdayMonth = null;
                return;
            }

            // Text that does not parse leaves the previous month in the model.
            if (int.TryParse(BirthMonth.Text, out val))
            {
                ProfileModel.BirthdayMonth = val;

                // A first digit of 2 to 9 cannot start a two-digit month, so typing "2" jumps
                // straight to the day. Typing "1" waits for a possible 10 to 12. Deleting from
                // "23" down to "2" does not jump, because the text got shorter.
                if (val > 1)
                    if ((e.OldTextValue?.Length ?? 0) < (e.NewTextValue?.Length ?? 0))
                        BirthDay.Focus();
            }

            if (BirthMonth.Text != null && BirthMonth.Text.Length == 2)
                BirthDay.Focus();
        }

        private void BirthDay_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ProfileModel.IsWaiting)
                return;

            if ((BirthDay.Text?.Length ?? 0) == 0)
            {
                ProfileModel.BirthdayDay = null;
                return;
            }

            int val = 0;
            if (int.TryParse(BirthDay.Text, out val))
            {
                ProfileModel.BirthdayDay = val;

                // Same rule for days: typing "4" moves on at once, since no day reaches 40, while
                // "3" waits for a second digit.
                if (val > 3)
                    if ((e.OldTextValue?.Length ?? 0) < (e.NewTextValue?.Length ?? 0))
                        BirthYear.Focus();
            }

            if (BirthDay.Text != null && BirthDay.Text.Length == 2)
                BirthYear.Focus();
        }

        private void BirthYear_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ProfileModel.IsWaiting)
                return;

            if ((BirthYear.Text?.Length ?? 0) == 0)
            {
                ProfileModel.BirthdayYear = null;
                return;
            }

            int val = 0;
            if (int.TryParse(BirthYear.Text, out val))
            {
                ProfileModel.BirthdayYear = val;
            }

            // A year is complete after four digits, for example "1985", and focus then moves to
            // the phone entry.
            if (BirthYear.Text != null && BirthYear.Text.Length == 4)
                    Phone.Focus();
        }
    }
}
