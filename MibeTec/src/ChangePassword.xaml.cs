using System;
using Xamarin.Forms;

namespace MibeTec
{
    public partial class ChangePassword : ContentPage
    {
        Model.ChangePasswordModel _model;

        public ChangePassword()
        {
            InitializeComponent();
            _model = new Model.ChangePasswordModel();
            this.BindingContext = _model;
            // The XAML draws its own NavBar with a back button.
            NavigationPage.SetHasNavigationBar(this, false);
            ChangeButton.Clicked += ChangeButtonClicked;
        }

        private async void ChangeButtonClicked(object sender, EventArgs e)
        {
            _model.IsWaiting = true;
            var result = await Global.Instance.ServiceProxy.UpdateCustomerPassword(_model.CurrentPassword, _model.NewPassword);
            _model.IsWaiting = false;
            // Any error, such as a wrong current password, keeps the page open with what was
            // typed.
            if (result.Error != ELMEREN.MibeTec.Models.Error.None)
            {
                await this.DisplayErrors(result.Error);
                return;
            }
            await Navigation.PopAsync();
        }
    }
}
