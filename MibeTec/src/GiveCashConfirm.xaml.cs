/*
 * Confirms a cash gift to the buddy held in the current session, using the model passed in for the
 * amount and message. The model is also the page's binding context. Send calls the service's Gift
 * method, then shows the returned errors, or a success alert before going back to the navigation
 * root.
 */
using ELMEREN.MibeTec.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec
{
    public partial class GiveCashConfirm : ContentPage
    {
        MibeTec.Model.GiveCashConfirmModel _model = null;

        public GiveCashConfirm(MibeTec.Model.GiveCashConfirmModel model)
        {
            InitializeComponent();
            // With the navigation bar hidden, this page leaves only through the code's own
            // PopAsync or BackToRoot calls.
            NavigationPage.SetHasNavigationBar(this, false);

            _model = model;
            base.BindingContext = _model;

            this.SendNowButton.Clicked += SendNowButton_Clicked;
        }

        /// <summary>
        /// A click while IsWaiting is set, as while the Gift call is pending, sends nothing more;
        /// every exit path resets it.
        /// </summary>
        async void SendNowButton_Clicked(object sender, EventArgs e)
        {
            if (_model.IsWaiting)
                return;
            _model.IsWaiting = true;

            var buddy = Session.MySession.BuddyInfo;
          
            // Without a session buddy there is no recipient id, so the page pops back instead of
            // calling the service.
            if(buddy == null)
            {
                await this.DisplayAlert("Error", "Buddy Not Found!", "OK");
                _model.IsWaiting = false;
                await this.Navigation.PopAsync();
                return;
            }

            GiftCashConfirmationResponse response = await Global.Instance.ServiceProxy.
                Gift(buddy.Id, _model.SendAmount, _model.Message);

            // On any error other than None the page stays open, so the user can press Send again.
            if (response.Error != Error.None)
            {
                await this.DisplayErrors(response.Error);
                _model.IsWaiting = false;
                return;
            }

            await this.DisplayAlert("Success", "MibeTec has been sent!", "OK");
            _model.IsWaiting = false;
            // On success the page goes back to the navigation root rather than the previous page.
            NavigationHelpers.BackToRoot(this.Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
       }
    }
}
