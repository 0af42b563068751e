/*
 * Lets the user review add-on products for a pending tee-time reservation before checkout. Each
 * time the page appears, the bound model is refilled from the stored reservation response.
 * Continue sends the model's updates under the reservation id and opens checkout with the returned
 * response. A back press on the nav bar releases the hold.
 */
using System;
using Xamarin.Forms;
using MibeTec.Model;
using ELMEREN.MibeTec.Models;

namespace MibeTec
{
	public partial class TeeTimeAddOns : ContentPage
	{
		#region properties

		AddOnsModel myModel {get;set;}
		public PendingReservationResponse resvResponse {get;set;}

		#endregion

		public TeeTimeAddOns (PendingReservationResponse resv)
		{
			InitializeComponent ();

			this.resvResponse = resv;

			NavigationPage.SetHasNavigationBar (this, false);

			NavBar.BackPressed += this.ReleaseHold;

			myModel = new AddOnsModel ();
			this.BindingContext = myModel;

			ContinueButton.Clicked += ContinueButton_Clicked;
			productsListView.ItemSelected += this.ProductsListView_ItemSelected;
		}

		void ProductsListView_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as AddOnsProduct;
			// Clearing the selection lets the same row be tapped again; the null selection this
			// raises is skipped by the check below.
			this.productsListView.SelectedItem = null;

			if (item != null) {
				DisplayAlert (item.ProductName, item.Message + "\r\n" + item.ProductDescription, "OK");
			}
		}

		async void ContinueButton_Clicked (object sender, EventArgs e)
		{
			myModel.IsWaiting = true;

			var updateProducts = myModel.GetUpdateProducts ();

			var response = await Global.Instance.ServiceProxy.AddOnProductUpdate (this.resvResponse.ReservationId, updateProducts);
			// A nonzero error number stops here and leaves the user on this page.
			if (response.Error.Number != 0) {
				await this.DisplayErrors (response.Error);
				myModel.IsWaiting = false;
				return;
			}

			// Storing the server's updated response means that returning to this page rebuilds the
			// model from it.
			resvResponse = response;

			myModel.IsWaiting = false;

			await this.Navigation.PushAsync (new TeeTimeCheckout (response));
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			RefreshData ();
		}

		public void RefreshData()
		{
			myModel.IsWaiting = true;

			myModel.UpdateModel (this.resvResponse);

			myModel.IsWaiting = false;
		}

		async void ReleaseHold()
		{
			await Global.Instance.ServiceProxy.ReleaseHold (this.resvResponse.ReservationId);
		}
	}
}
