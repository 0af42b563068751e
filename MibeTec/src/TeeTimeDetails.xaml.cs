/*
 * Shows the details of one chosen tee time, lets the user pick a group size, and places a hold on
 * the tee time. The constructor copies the course, tee time and selected price from the passed
 * TeeTimeModel into a TeeTimeDetailModel, which becomes the binding context. OnAppearing and
 * qualifying group-size changes call RefreshData. RefreshData fetches details through the service
 * proxy, updates the model, sizes the lists and rebuilds one button per player option. Continue
 * places the hold, then opens add-ons when products come back and checkout otherwise.
 */
using MibeTec.Model;
using ELMEREN.MibeTec.Models;
using System;
using Xamarin.Forms;

namespace MibeTec
{
    public partial class TeeTimeDetails : ContentPage
    {
        TeeTimeDetailModel myModel { get; set; }
        /// <summary>
        /// Last group size the change handler acted on. It starts at 0.
        /// </summary>
        int CurrentNumberOfPlayers;

        public TeeTimeDetails(TeeTimeModel teeTime)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            myModel = new TeeTimeDetailModel();
            myModel.CourseId = teeTime.CourseId;
            myModel.CourseName = teeTime.CourseName;
            myModel.TeeTimeId = teeTime.TeeTimeId;
            // teeTime.SelectedPrice must be set. Its column id is sent with every detail and hold
            // request.
            myModel.PriceColumnId = teeTime.SelectedPrice.PriceColumnId;
            myModel.PriceColumnName = teeTime.SelectedPrice.PriceColumnName;
            myModel.TeeDateTime = teeTime.TeeTime;
            BindingContext = myModel;

            myModel.PropertyChanged += MyModel_PropertyChanged;

            listAmenity.ItemSelected += ListAmenity_ItemSelected;
            ContinueButton.Clicked += ContinueButton_Clicked;
        }

        async void ContinueButton_Clicked(object sender, EventArgs e)
        {
            myModel.IsWaiting = true;
            var result = await Global.Instance.ServiceProxy.HoldTeeTime(myModel.TeeDateTime, myModel.TeeTimeId,
                myModel.CourseId, myModel.NumberOfPlayers, myModel.PriceColumnId);
            // On a failed hold, the errors are shown, waiting is cleared and navigation returns to
            // the root page, so this page is left.
            if (result.Error != Error.None)
            {
                await this.DisplayErrors(result.Error);
                myModel.IsWaiting = false;
                Navigation.BackToRoot();
                return;
            }

            myModel.IsWaiting = false;
            // Whichever page opens next receives the whole hold result.
            if (result.Products.Count > 0)
            {
                await Navigation.PushAsync(new TeeTimeAddOns(result));
            }
            else
            {
                await Navigation.PushAsync(new TeeTimeCheckout(result));
            }
        }

        async void MyModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NumberOfPlayers"
                && myModel.NumberOfPlayers != CurrentNumberOfPlayers)
            {
                //Refresh if we went from less than OR equal to 4 players, and vice versa
                if (myModel.NumberOfPlayers > 4 || CurrentNumberOfPlayers > 4)
                {
                    await RefreshData();
                }
                // This is updated only after the awaited refresh, so a change made during a
                // refresh is compared against the older count.
                CurrentNumberOfPlayers = myModel.NumberOfPlayers;
            }
        }

        protected override async void OnAppearing()
        {
            // Navigation stays disabled until the first detail load finishes, and Continue until
            // one has loaded the group sizes, so no hold is placed with unloaded data.
            navBar.Disabled = true;
            ContinueButton.IsEnabled = false;
            base.OnAppearing();

            await RefreshData();
            navBar.Disabled = false;
            ContinueButton.IsEnabled = myModel.PlayerButtons.Count > 0;

            // Scrolls the player strip 15 units right and back to 0, both animated.
            await scrollPlayers.ScrollToAsync(15, 0, true);
            await scrollPlayers.ScrollToAsync(0, 0, true);
        }

        async public System.Threading.Tasks.Task RefreshData()
        {
            myModel.IsWaiting = true;
            var response = await Global.Instance.ServiceProxy.GetTeeTimeDetail(myModel.TeeDateTime,
                myModel.TeeTimeId, myModel.CourseId, myModel.NumberOfPlayers, myModel.PriceColumnId);

            if (response.Error != Error.None)
            {
                // On error, the model, lists and player buttons keep whatever the previous load
                // left.
                myModel.IsWaiting = false;
                await this.DisplayErrors(response.Error);
                return;
            }

            myModel.UpdateModel(response);

            // Each list is given 20 units of height per item, so 3 amenities give a height of 60.
            listAmenity.HeightRequest = 20 * myModel.Amenities.Count;
            listTime.HeightRequest = 20 * myModel.StartTimes.Count;
            listAdjustments.HeightRequest = 20 * myModel.Adjustments.Count;

            // Clearing first keeps repeated refreshes from appending a second set of columns and
            // buttons.
            grid.ColumnDefinitions.Clear();
            grid.Children.Clear();
            foreach (var player in myModel.PlayerButtons)
            {
                var button = new Button();
                button.BindingContext = player;
                button.Text = player.ButtonText;
                // A one-character label is 44 wide, and each extra character adds 22. So "10" is
                // 66 wide, and its column, with 10 added, is 76.
                button.WidthRequest = (((player.ButtonText.Length - 1) * 22) + 44);
                button.HeightRequest = 44;
                button.HorizontalOptions = LayoutOptions.Center;
                button.SetBinding(Button.BackgroundColorProperty, "BackgroundColor");
                button.SetBinding(Button.TextColorProperty, "TextColor");
                // PlayerCommand receives the button's label string as its parameter.
                button.CommandParameter = button.Text;
                button.Command = myModel.PlayerCommand;

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength((button.WidthRequest + 10), GridUnitType.Absolute) });
                grid.Children.Add(button, grid.ColumnDefinitions.Count - 1, 0);
            }

            myModel.IsWaiting = false;
            myModel.TeeDateTimeFull = " " + myModel.TeeDateTimeFull;
        }

        void ListAmenity_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at once keeps rows from staying selected. The event this
            // raises with a null item only sets null again.
            listAmenity.SelectedItem = null;
        }
    }
}
