/*
 * Shows the user's reservations. Each time the page appears, it fetches the list through the
 * service proxy, rebuilds the bound model's collection, and shows a "No Reservations" panel when
 * the list is empty. Selecting a row fetches that reservation's details and pushes a confirmation
 * page. The model's IsWaiting flag is raised before each service call and lowered once its result
 * is handled.
 */
using MibeTec.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ELMEREN.MibeTec.Models;

namespace MibeTec
{
    public partial class Reservations : ContentPage
    {
        ReservationsModel myModel;

        /// <summary>
        /// Becomes true only after a load that reaches the end of OnAppearing; from then on, cached
        /// results are ignored.
        /// </summary>
        bool isInitialized = false;

        public Reservations()
        {
            myModel = new ReservationsModel();

            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = myModel;

            ListView.ItemSelected += ListView_ItemSelected;
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again. Doing so raises
            // ItemSelected once more with a null item, which the check below stops.
            ListView.SelectedItem = null;

            myModel.IsWaiting = true;

            if (e.SelectedItem == null)
                return;

            var reserv = (ReservationSummaryModel)e.SelectedItem;

            var reservInfo = await Global.Instance.ServiceProxy.GetReservationInfo(reserv.Id);
            if (reservInfo.Error != Error.None)
            {
                await this.DisplayErrors(reservInfo.Error);
                myModel.IsWaiting = false;
                return;
            }

            await this.Navigation.PushAsync(new ReservationConfirmation(reservInfo, false));

            myModel.IsWaiting = false;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            myModel.IsWaiting = true;

            var result = await Global.Instance.ServiceProxy.GetReservations();

            // Cached data is applied only on the first load. Later appearances keep the list
            // already shown.
            if (result.FromCache && isInitialized)
            {
                myModel.IsWaiting = false;

                return;
            }

            if (result.Error != Error.None)
            {
                await this.DisplayErrors(result.Error);

                myModel.IsWaiting = false;

                return;
            }

            stkError.IsVisible = false;

            // Clearing before refilling keeps repeated appearances from duplicating rows.
            myModel.Reservations.Clear();

            foreach (var reservation in result.Reservations)
            {
                myModel.Reservations.Add(new ReservationSummaryModel()
                {
                    Id = reservation.Id,
                    NumberOfPlayers = reservation.NumberOfPlayers,
                    TeeTimeTeeDateTime = reservation.TeeTimeTeeDateTime,
                    TotalAmount = reservation.TotalAmount
                });
            }

            if (myModel.Reservations.Count == 0)
            {
                stkError.IsVisible = true;

                lblError.Text = "No Reservations";
            }

            myModel.IsWaiting = false;

            isInitialized = true;
        }
    }
}
