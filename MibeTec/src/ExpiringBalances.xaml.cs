/*
 * Shows the total balance, the expiring balance and a list of expiring amounts. It reloads them
 * from the service proxy each time the page appears and whenever App sends a "Notification"
 * message. RefreshData fills the one model bound as BindingContext and keeps IsWaiting true while
 * it runs.
 */
using System;
using System.Threading.Tasks;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;
using MibeTec.Model;

namespace MibeTec
{
    public partial class ExpiringBalances : ContentPage
    {
        private ExpiringBalancesModel myModel;

        public ExpiringBalances()
        {
            myModel = new ExpiringBalancesModel();
            myModel.MibeTecDisplayName = Session.MySession.MibeTecDisplayName;

            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = myModel;

            ListView.ItemSelected += ListView_ItemSelected;
            MessagingCenter.Subscribe<App>(this, "Notification", async (sender) => 
            {
                await RefreshData();
            });
        }


        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at once means tapping a row leaves no highlight; the change
            // to null raises this handler again, which simply sets null again.
            ListView.SelectedItem = null;
        }


        // triggers when the page is shown
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await RefreshData();

        }



        private async Task RefreshData()
        {
            myModel.IsWaiting = true;

            // If this totals call fails, the list call below is skipped and the list already shown
            // stays as it was.
            var response = await Global.Instance.ServiceProxy.GetMibeTecBalance();

            if (response.Error != ELMEREN.MibeTec.Models.Error.None)
            {
                myModel.IsWaiting = false;
                await this.DisplayErrors(response.Error);
                return;
            }

            myModel.AccountBalance = response.Balances.TotalBalance;
            myModel.ExpiringBalance = response.Balances.ExpiringBalance;

            var response2 = await Global.Instance.ServiceProxy.GetExpiringMibeTecBalances();

            if (response2.Error != Error.None)
            {
                await this.DisplayErrors(response2.Error);
                myModel.IsWaiting = false;
                return;
            }

            // Hiding the message first removes an earlier "No Expiring Balances" notice; it is
            // shown again only if the new list is empty.
            stkError.IsVisible = false;

            // Clearing before adding makes each refresh replace the rows instead of appending
            // duplicates.
            myModel.Balances.Clear();

            foreach (MibeTecExpiringBalanceReponse item in response2.Balances)
            {
                myModel.Balances.Add(new ExpiringBalancesDetailModel
                {
                    Balance = item.Balance,
                    ExpirationDate = item.ExpirationDate
                });
            }

            if (myModel.Balances.Count == 0)
            {
                stkError.IsVisible = true;
                lblError.Text = "No Expiring Balances";
            }

            myModel.IsWaiting = false;
        }
    }
}
