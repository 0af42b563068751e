/*
 * Collects a new buddy's email address, names and nickname through a bound model, sends them to
 * the service proxy and returns to the previous page when the request succeeds.
 */
using MibeTec.Model;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddBuddy : ContentPage
    {
        private BuddyModel _model;

        public AddBuddy()
        {
            InitializeComponent();

            _model = new BuddyModel();

            this.BindingContext = _model;


            NavigationPage.SetHasNavigationBar(this, false);

            AddButton.Clicked += AddButton_Clicked;

        }

        private async void AddButton_Clicked(object sender, System.EventArgs e)
        {

            _model.IsWaiting = true;

            string strNickName = _model.NickName;

            // An empty or null nickname falls back to the first name, so first name "Ann" with a
            // blank nickname sends "Ann" for both.
            if (string.IsNullOrEmpty(strNickName))
                strNickName = _model.FirstName;

            var response = await Global.Instance.ServiceProxy.AddBuddy(_model.EmailAddress, _model.FirstName, _model.LastName, strNickName);

            _model.IsWaiting = false;

            // On any error the page stays open with its entries kept; it is popped only when the
            // response reports no error.
            if (response.Error!= ELMEREN.MibeTec.Models.Error.None)
            {
                await this.DisplayErrors(response.Error);
                return;
            }

            await this.Navigation.PopAsync();
        }
    }
}
