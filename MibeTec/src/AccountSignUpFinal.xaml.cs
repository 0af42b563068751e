/*
 * Final sign-up page where the user saves a credit card or skips to the main tabbed page.
 * Completing fetches customer info, saves the card with that customer's name, then replaces the
 * app's main page, or shows the failing step's error.
 */
using MibeTec.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountSignUpFinal : ContentPage
	{
        /// <summary>
        /// Used as the BindingContext, so the page's XAML bindings read and write this instance.
        /// </summary>
        public CreditCardEntryModel CCModel { get; set; } = new CreditCardEntryModel();

		public AccountSignUpFinal ()
		{
			InitializeComponent ();

            NavBar.ShowForwardButton = true;
            NavBar.ForwardText = "Skip";
            NavBar.ForwardCommand = new Command(SkipPayment);

            BindingContext = CCModel;
            CompleteButton.Command = new Command(PushComplete);

            //Skip Button
            TapGestureRecognizer tapSkip = new TapGestureRecognizer();
            tapSkip.Command = new Command(SkipPayment);
            SkipLink.GestureRecognizers.Add(tapSkip);
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Exactly one panel shows, chosen from the session flag each time the page appears.
            stkNoMibeTec.IsVisible = !Session.MySession.MibeTecEnabled;
            stkHasMibeTec.IsVisible = Session.MySession.MibeTecEnabled;
        }

        private void SkipPayment()
        {
            App.CurrentApp.MainPage = new TabMain();
            return;
        }

        public async void PushComplete()
        {
            CCModel.IsWaiting = true;

            var custInfo = await Global.Instance.ServiceProxy.GetCustomerInfo();
            var err = custInfo.Error;
            // A nonzero error at either call skips navigation and falls through to display that
            // error.
            if (err.Number == 0)
            {
                // A missing number or expiry becomes an empty string or 0 here.
                err = (await Global.Instance.ServiceProxy.SaveCreditCard(CCModel.CreditCardNumber ?? "", CCModel.ExpMonth ?? 0, CCModel.ExpYear ?? 0, custInfo.Customer.FirstName, custInfo.Customer.LastName, CCModel.PostalCode)).Error;

                if (err.Number == 0)
                {
                    //get to main home :)
                    App.CurrentApp.MainPage = new TabMain();
                    return;
                }
            }

            CCModel.IsWaiting = false;
            //! Error occured
            await this.DisplayErrors(err);
        }
	}
}
