/*
 * Shows the reward promo options for a pending reservation and applies the one the user picks. The
 * constructor keeps the reservation and binds a fresh model, and each time the page appears
 * RefreshData refills the model from that reservation and sizes the list. Choosing an enabled row
 * sends the reservation and promo ids to the service proxy. On success the updated reservation
 * goes to OnComplete and the page closes, and on error the errors are shown and the page stays.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;
using MibeTec.Controls;

namespace MibeTec
{
	public partial class TeeTimeRedeemRewards : ContentPage
	{
		private PendingReservationResponse resvResponse {get;set;}
        private TeeTimeRedeemRewardModel myModel { get; set; }


        public Action<PendingReservationResponse> OnComplete { get; set; }

        public TeeTimeRedeemRewards (PendingReservationResponse resv)
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, false);
			resvResponse = resv;
			myModel = new TeeTimeRedeemRewardModel ();
			BindingContext = myModel;

			promoListView.ItemSelected += PromoListView_ItemSelected;
		}

		async void PromoListView_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection lets the same row be chosen again; it raises ItemSelected
			// once more with null, once this call waits on the server, which the check below
			// ignores without touching IsWaiting.
			promoListView.SelectedItem = null;
			if (e.SelectedItem == null)
            {
				return;
            }
            myModel.IsWaiting = true;
			TeeTimeRewardOptionModel item = (TeeTimeRewardOptionModel)e.SelectedItem;
			// Disabled rows send nothing to the server.
			if (item.IsDisabled)
            {
                myModel.IsWaiting = false;
                return;
            }
            // On failure AddPromo has already cleared IsWaiting.
            if (await AddPromo(item.Id))
			{
                myModel.IsWaiting = false;
				await this.Navigation.PopAsync();
			}
		}

		private async Task<bool> AddPromo(int promoCodeId)
		{
			PendingReservationResponse resv = 
				await Global.Instance.ServiceProxy.AddRewardPromoCode (resvResponse.ReservationId, promoCodeId);
			if (resv.Error != Error.None)
			{
				await this.DisplayErrors (resv.Error);
				myModel.IsWaiting = false;
				return false;
			}
			// Callers get the server's reply, while resvResponse keeps the reservation this page
			// was opened with.
			if (OnComplete != null)
			{
				OnComplete (resv);
			}
			return true;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			RefreshData ();
		}

		public void RefreshData ()
		{
            myModel.IsWaiting = true;
			myModel.UpdateModel (resvResponse);
            myModel.IsWaiting = false;
			// Each row gets 70 units, so 3 promos give 210.
			promoListView.HeightRequest = 70 * myModel.RewardPromos.Count;
		}
	}
}
