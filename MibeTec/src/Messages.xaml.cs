/*
 * Shows the app's messages as a list page bound to a MessageModel. Each time the page appears, and
 * on every "Notification" message from App, RefreshData reloads the list from the service proxy.
 * It then shows an error panel if the list is empty and marks the fetched messages as read.
 */
using System;

using MibeTec.Model;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ELMEREN.MibeTec.Models;

using System.Linq;
using System.Threading.Tasks;

namespace MibeTec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Messages : ContentPage
    {

        public MessageModel myModel;

        public Messages()
        {
            InitializeComponent();

            myModel = new MessageModel();
            NavigationPage.SetHasNavigationBar(this, false);

           
            BindingContext = myModel;

            ListView.ItemSelected += ListView_ItemSelected;

            MessagingCenter.Subscribe<App>(this, "Notification", async (sender) =>
            {
                await RefreshData();
            });

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            await RefreshData();

        }

        private async Task RefreshData()
        {

            myModel.IsWaiting = true;

            AppMessagesResponse response = await Global.Instance.ServiceProxy.GetMessages(Int32.MaxValue);

            myModel.Messages.Clear();

            stkError.IsVisible = false;

            // A nonzero error number leaves the list empty, so failures also show "No Messages"
            // below.
            if (response.Error.Number == 0)
            {
                foreach (var msg in response.Messages)
                {
                    myModel.Messages.Add(new MessageDetailModel { Title = msg.Title, Description = msg.Description });
                }
            }

            if (myModel.Messages.Count == 0)
            {
                stkError.IsVisible = true;
                lblError.Text = "No Messages";
                
            }

            myModel.IsWaiting = false;

            // Runs after IsWaiting is cleared, so the wait indicator is off during this call. The
            // ids come from the response rather than the model.
            if (myModel.Messages.Count > 0)
                await Global.Instance.ServiceProxy.UpdateReadMessages(response.Messages.Select(m => m.Id).ToList());

        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again.
            ListView.SelectedItem = null;
        }

    }
}
