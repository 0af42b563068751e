/*
 * Applies a promo code to a pending reload order, either typed in and saved or picked from a list.
 * Both paths go through AddPromo, which sends the order id and code to the service proxy and shows
 * any returned error. On success it passes the updated order to OnComplete, and the page then pops
 * itself. Both handlers set IsWaiting on the bound model before the request. RefreshData rebuilds
 * the model from the stored order each time the page appears.
 */
using System;
using System.Threading.Tasks;
using MibeTec.Model;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReloadAddPromo : ContentPage
	{
		PendingReloadOrderResponse reloadResponse { get; set; }

		ReloadAddPromoModel myModel { get; set; }

		public Action<PendingReloadOrderResponse> OnComplete { get; set; }

		public ReloadAddPromo(PendingReloadOrderResponse order)
		{
			InitializeComponent();
			reloadResponse = order;

			NavigationPage.SetHasNavigationBar(this, false);

			myModel = new ReloadAddPromoModel();
			BindingContext = myModel;

			promoListView.ItemSelected += PromoListView_ItemSelected;
			SaveButton.Clicked += SaveButton_Clicked;
		}

		async void SaveButton_Clicked(object sender, EventArgs e)
		{
			myModel.IsWaiting = true;

			if (string.IsNullOrEmpty(myModel.EnteredPromoCode))
			{
				await this.DisplayErrors(Error.InvalidPromoCode);
				myModel.IsWaiting = false;
				return;
			}

			if (await AddPromo(myModel.EnteredPromoCode))
			{
				await Navigation.PopAsync();
			}
			else
			{
				// AddPromo has already shown the error, so only the waiting state is cleared and
				// the typed code stays for correction.
				myModel.IsWaiting = false;
			}
		}

		async void PromoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			promoListView.SelectedItem = null;   // Deselect immediately.

			// Clearing the selection above raises this event again with a null item, once this
			// call waits on the server; this branch absorbs that repeat call without touching
			// IsWaiting and lets the same code be picked again.
			if (e.SelectedItem == null)
			{
				return;
			}
			myModel.IsWaiting = true;

			var selected = (ReloadDisplayablePromoCodeModel)e.SelectedItem;

			if (await AddPromo(selected.Code))
			{
				await Navigation.PopAsync();
			}
		}

		async Task<bool> AddPromo(string promoCode)
		{
			var resp = await Global.Instance.ServiceProxy.AddReloadPromoCode(reloadResponse.OrderId, promoCode);
			if (resp.Error != Error.None)
			{
				await this.DisplayErrors(resp.Error);
				return false;
			}

			// OnComplete runs before the caller pops the page, so the listener gets the updated
			// order while this page is still on the stack.
			OnComplete?.Invoke(resp);
			return true;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			RefreshData();
		}

		public void RefreshData()
		{
			myModel.IsWaiting = true;
			myModel.UpdateModel(reloadResponse);
			myModel.IsWaiting = false;

			// Each row gets 70 units, so three codes make the list 210 high and an empty list gets
			// height 0.
			promoListView.HeightRequest = 70 * myModel.DisplayableCodes.Count;
		}
	}
}
