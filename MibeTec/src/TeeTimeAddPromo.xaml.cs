/*
 * Applies a promo code to a pending reservation, either typed and saved or picked from a list, and
 * closes the page once the server accepts it. Both paths set IsWaiting, call AddPromo with the
 * reservation id, and clear IsWaiting only on failure, since success pops the page. RefreshData
 * reloads the model from the reservation each time the page appears.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;

namespace MibeTec
{
	public partial class TeeTimeAddPromo : ContentPage
	{
		private PendingReservationResponse resvResponse { get; set; }
		private TeeTimeAddPromoModel myModel { get; set; }
		/// <summary>
		/// Called with the server response only when a code is accepted, before the page is popped.
		/// </summary>
		public Action<PendingReservationResponse> OnComplete { get; set; }

		public TeeTimeAddPromo(PendingReservationResponse resv)
		{
			InitializeComponent();
			resvResponse = resv;
			NavigationPage.SetHasNavigationBar(this, false);

			myModel = new TeeTimeAddPromoModel();
			BindingContext = myModel;

			promoListView.ItemSelected += PromoListView_ItemSelected;
			SaveButton.Clicked += SaveButton_Clicked;
		}

		async void SaveButton_Clicked(object sender, EventArgs e)
		{
			myModel.IsWaiting = true;
			// A null or empty entry is rejected here without calling the server.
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
				myModel.IsWaiting = false;
			}
		}

		async void PromoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection lets the same code be tapped again after a failure. It also
			// re-raises this event with a null item, once this call waits on the server, which
			// the check below ends early without touching IsWaiting.
			promoListView.SelectedItem = null;
			if (e.SelectedItem == null)
			{
				return;
			}
			myModel.IsWaiting = true;

			var sel = (TeeTimeDisplayablePromoCodeModel)e.SelectedItem;
			if (await AddPromo(sel.Code))
			{
				await Navigation.PopAsync();
			}
			else
			{
				myModel.IsWaiting = false;
			}
		}

		async Task<bool> AddPromo(string promoCode)
		{
			var response = await Global.Instance.ServiceProxy.AddPromoCode(resvResponse.ReservationId, promoCode);
			// Any error other than None is shown and reported as false, so both callers keep the
			// page open.
			if (response.Error != ELMEREN.MibeTec.Models.Error.None)
			{
				await this.DisplayErrors(response.Error);
				return false;
			}

			if (OnComplete != null)
				OnComplete(response);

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
			myModel.UpdateModel(resvResponse);
			myModel.IsWaiting = false;

			// Gives each code 70 units of height, e.g. three codes give 210; with no codes the
			// list collapses to 0.
			promoListView.HeightRequest = 70 * myModel.DisplayableCodes.Count;
		}
	}
}
