/*
 * Shows the tee times for one date, lets the user step a day back or forward or pick a date, and
 * books a tapped time. Every date change goes through GetTeeTimes, which fetches from the service
 * proxy, fills or clears the shared model and toggles its waiting flag; SetPrevVisible then runs
 * so the back arrow only appears for dates after today. Tapping a row settles on one price, asking
 * when there are several, before opening the details page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MibeTec.Model;
using ELMEREN.MibeTec.Models;
using MibeTec.Controls;

namespace MibeTec
{
    public partial class TeeTimes : ContentPage
    {
        private TeeTimesModel _model;
        /// <summary>
        /// Becomes true after the first load that reaches the model; until then even cached
        /// responses are applied.
        /// </summary>
        private bool isInitialized { get; set; }

        public TeeTimes()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _model = new TeeTimesModel();
            SetPrevVisible();

            BindingContext = _model;
            ListView.ItemSelected += ListView_ItemSelected;

            PrevDay.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command<int>(ChangeDay),
                CommandParameter = -1
            });
            NextDay.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command<int>(ChangeDay),
                CommandParameter = 1
            });

            TeeDateLabel.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(SelectDate),
            });

            myDatePicker.DateSelected+=DateSelected;
        }

        protected override async void OnAppearing()
        {
            GlobalPaddingStatic.ApplyPadding(this);
            base.OnAppearing();
            myDatePicker.Padding = GlobalValues.Current.PagePadding;
            myDatePicker.IsVisible = false;

            await GetTeeTimes(_model.TeeDate);
        }

        private async void ChangeDay(int days)
        {
            await GetTeeTimes(_model.TeeDate.AddDays(days));
            SetPrevVisible();
        }

        private void SelectDate()
        {
            myDatePicker.IsVisible=true;
            myDatePicker.Padding = GlobalValues.Current.PagePadding;
            myDatePicker.SetDate(_model.TeeDate);
        }

        public async void DateSelected(object s,DateTime date)
        {
            myDatePicker.IsVisible=false;
            await GetTeeTimes(date);
            SetPrevVisible();
        }

        public async Task GetTeeTimes(DateTime date)
        {
            _model.IsWaiting = true;
            TeeTimesResponse response = await Global.Instance.ServiceProxy.GetTeeTimes(date);
            // A cached reply for the date already shown is skipped once the page has loaded, so
            // reappearing on the same day keeps the current list rather than rebuilding it.
            if (response.FromCache && isInitialized && date == _model.TeeDate)
            {
                _model.IsWaiting = false;
                return;
            }
            // Error number 0 means success; any other number clears the list for the requested
            // date.
            if (response.Error.Number == 0)
            {
                _model.UpdateTeeTimes(date, response);
            }
            else
            {
                _model.ClearTeeTimes(date);
            }
            _model.IsWaiting = false;
            isInitialized = true;
        }

        private void SetPrevVisible()
        {
            // Going back is offered only for dates after today; otherwise the filler is shown in
            // the arrow's place.
            if (_model.TeeDate > DateTime.Today)
            {
                PrevDay.IsVisible = true;
                PrevDayFiller.IsVisible = false;
            }
            else
            {
                PrevDay.IsVisible = false;
                PrevDayFiller.IsVisible = true;
            }

        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again; doing so raises this
            // handler once more with a null item, which the next check ignores.
            ListView.SelectedItem = null;
            if (e.SelectedItem == null)
                return;

            TeeTimeModel teeTime = (TeeTimeModel)e.SelectedItem;
            BookTime(teeTime);
        }
        private async void BookTime(TeeTimeModel teeTime)
        {
            if (teeTime.Prices.Count > 1)
            {
                List<string> prices = teeTime.Prices.Select(p => p.PriceColumnName + " " + p.EffectivePrice.ToString("c")).ToList();

                var action = await DisplayActionSheet("Select Price", "Cancel", null, prices.ToArray());

                // The chosen label is mapped back by position, so with Adult and Junior prices
                // picking Junior gives 1; Cancel or dismissing the sheet gives -1 and nothing is
                // booked.
                int choice = prices.IndexOf(action);
                if (choice >= 0 && choice < teeTime.Prices.Count)
                    teeTime.SelectedPrice = teeTime.Prices[choice];
                else
                    return;
            }
            else
            if (teeTime.Prices.Count == 1)
            {
                teeTime.SelectedPrice = teeTime.Prices[0];
            }
            else
            {
                // With no prices there is nothing to book, so the list for the current date is
                // reloaded instead of navigating.
                await DisplayAlert("Help", "Has no price, Refreshing List", "OK");
                await GetTeeTimes(_model.TeeDate);
                return;
            }
            await Navigation.PushAsync(new TeeTimeDetails(teeTime));
        }

    }
}
