/*
 * Sign-up page whose form binds to an AccountSignUpModel. Pressing Next sends the entered email,
 * names and password to the service proxy's CreateAccount. On success it stores the returned token
 * and customer id in the session and opens the final sign-up page modally; the sign-in link swaps
 * the app's main page instead.
 */
using ELMEREN.MibeTec.Models;
using System;
using System.Runtime;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountSignUp : ContentPage
	{

        public MibeTec.Model.AccountSignUpModel SignupModel { get; set; }

        public AccountSignUp()
		{
			InitializeComponent ();

            SignupModel = new Model.AccountSignUpModel();

            // Form fields bind to SignupModel, so PushNext reads the user's input from it.
            BindingContext = SignupModel;

            NextButton.Command = new Command(this.PushNext);

            TapGestureRecognizer tap = new TapGestureRecognizer()
            {
                Command = new Command(this.PushSignIn)
            };
            SignInLink.GestureRecognizers.Add(tap);

        }

        public async void PushNext()
        {
            // IsWaiting is cleared in both branches before awaiting navigation or the error
            // display.
            SignupModel.IsWaiting = true;

            ResponseBase signUpResponse = await Global.Instance.ServiceProxy.CreateAccount(SignupModel.EmailAddress, SignupModel.FirstName,
                SignupModel.LastName, SignupModel.Password);

            // Error number 0 counts as success, and only then is the response cast to
            // LoginResponse to read the token and customer id.
            if (signUpResponse.Error.Number == 0)
            {
                Session.MySession.CustomerInfo = new CustomerKeyInfo()
                {
                    AuthenticationToken = ((LoginResponse)signUpResponse).AuthentificationToken,
                    CustomerId = ((LoginResponse)signUpResponse).CustomerGuid,
                    EmailAddress = SignupModel.EmailAddress
                };

                SignupModel.IsWaiting = false;

                await Navigation.PushModalAsync(new AccountSignUpFinal());
            }
            else
            {
                SignupModel.IsWaiting = false;

                await this.DisplayErrors(signUpResponse.Error);
            }
        }

        public void PushSignIn()
        {
            // Replaces the app's main page rather than pushing onto Navigation.
            App.CurrentApp.MainPage = new SignIn();
        }

	}
}
