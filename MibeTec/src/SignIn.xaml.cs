/*
 * Runs the sign-in page: its bindings use a model, sends login or password-reset requests through
 * the global service proxy, and replaces the app's main page when login succeeds. The model's
 * IsWaiting flag is set before each service call and cleared afterwards. A response's Error.Number
 * of zero counts as success.
 */
using System;

using Xamarin.Forms;
using System.Xml.Serialization;

using MibeTec.Model;

namespace MibeTec
{
    public partial class SignIn : ContentPage
    {
        /// <summary>
        /// Set as the page's binding context, so the page's bindings read and write this model.
        /// </summary>
        public AccountSignUpModel MyModel { get; set; }

        public SignIn()
        {
            InitializeComponent();
            
            MyModel = new MibeTec.Model.AccountSignUpModel();
            this.BindingContext = MyModel;
            SignInButton.Command = new Command(PushSignIn);
            TapGestureRecognizer signUpTap = new TapGestureRecognizer{ Command = new Command(PushSignUp) };
            SignUpLink.GestureRecognizers.Add(signUpTap);

            TapGestureRecognizer forgotPasswordTap = new TapGestureRecognizer { Command = new Command(ForgotPassword) };
            lblForgotPassword.GestureRecognizers.Add(forgotPasswordTap);
        }

        async void ForgotPassword()
        {
            // Returns before any service call when no email is entered.
            if (string.IsNullOrEmpty(MyModel.EmailAddress))
            {
                await DisplayAlert("Email Address", "Enter your email address so we can send you a reset email.", "Ok");
                return;
            }

            MyModel.IsWaiting = true;
            ELMEREN.MibeTec.Models.ResetCustomerPasswordResponse ressp = await Global.Instance.ServiceProxy.ResetPassword(MyModel.EmailAddress);

            // Any non-zero number clears the waiting flag and shows the errors through
            // DisplayErrors.
            if (ressp.Error.Number == 0)
            {
                await DisplayAlert("Email Sent", "Your reset password email has been sent.", "Ok");
                MyModel.IsWaiting = false;
                return;
            }

            MyModel.IsWaiting = false;
            await this.DisplayErrors(ressp.Error);

        }

        public async void PushSignIn()
        {
            MyModel.IsWaiting = true;
            ELMEREN.MibeTec.Models.LoginResponse resp = await Global.Instance.ServiceProxy.Login(MyModel.EmailAddress, MyModel.Password);

            if (resp.Error.Number == 0)
            {
                // Stores the returned token, customer id and entered email in the shared session
                // before switching to TabMain.
                Session.MySession.CustomerInfo = new ELMEREN.MibeTec.Models.CustomerKeyInfo
                {
                    AuthenticationToken = resp.AuthentificationToken,
                    CustomerId = resp.CustomerGuid,
                    EmailAddress = MyModel.EmailAddress,
                };
                App.CurrentApp.MainPage = new TabMain();
            }
            else
            {
                MyModel.IsWaiting = false;
                await this.DisplayErrors(resp.Error);
            }
            // Runs on both branches, so after a successful login the flag is cleared once the main
            // page has already changed.
            MyModel.IsWaiting = false;
        }

        public void PushSignUp()
        {
            // Replaces the main page instead of pushing onto a navigation stack.
            App.CurrentApp.MainPage = new AccountSignUp();
        }
    }
}
