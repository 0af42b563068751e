/*
 * Shows a booked tee time from a CheckoutResponse by binding the page to a
 * ReservationConfirmationModel built from that response, then showing or hiding sections according
 * to what the model holds. The constructor wires the button and list events, adds one rewards
 * control per reward program, and resolves the messaging service that sharing later uses.
 * OnAppearing rebuilds the model and the list heights from the same stored response each time the
 * page shows. Cancelling asks for confirmation, calls the service proxy, and goes back to the root
 * page when no error number is returned.
 */
using System;
using System.Linq;
using XLabs.Ioc;
using XLabs.Forms;
using Xamarin.Forms;
using ELMEREN.MibeTec.Models;
using MibeTec.Controls;
using MibeTec.Model;
using System.Security.Cryptography;


namespace MibeTec
{
	public partial class ReservationConfirmation : ContentPage
	{
		/// <summary>
		/// True when the page opens straight after checkout: the nav bar back button is hidden, the
		/// done section is shown and Cancel is hidden.
		/// </summary>
		bool FromCheckout;
		bool RunningPopup {get; set;}
		ReservationConfirmationModel myModel {get; set;}
		ELMEREN.MibeTec.Models.IMessages messages;
		CheckoutResponse resvResponse {get; set;}
		public ReservationConfirmation (CheckoutResponse resv, bool fromCheckout = false)
		{
			InitializeComponent ();
			resvResponse = resv;
			NavigationPage.SetHasNavigationBar(this, false);
			this.FromCheckout = fromCheckout;
			if (FromCheckout) {
				NavBar.ShowBackButton = false;
				stkDone.IsVisible = true;
			} else {
				stkDone.IsVisible = false;
			}
			NavBar.BackPressed += GoBack;
			this.CloseButton.Clicked += CloseButton_Clicked;
			this.CancelButton.Clicked += CancelButton_Clicked;
			this.myModel = new ReservationConfirmationModel();
			myModel.UpdateModel(resv);

			BindingContext = myModel;
			if (myModel.RewardPrograms.Count > 0) {
				foreach (var rp in myModel.RewardPrograms) {
					RewardPrograms.IsVisible = true;
					// One ReservationRewards control is added per program, in the order the model
					// lists them.
					Controls.ReservationRewards rew = new Controls.ReservationRewards (rp);
					RewardPrograms.Children.Add (rew);

				}
			} else {
				RewardPrograms.IsVisible = false;
			}
			if (myModel.CreditCardMerchantAdjustments.Count > 0) {
				stkCharges.IsVisible = true;
			} else {
				stkCharges.IsVisible = false;
			}
			if (myModel.MibeTecMerchantAdjustments.Count > 0) {
				stkMibeTecCharges.IsVisible = true;
			} else {
				stkMibeTecCharges.IsVisible = false;
			}
			listAmenity.ItemSelected += ListAmenity_ItemSelected;

			// Cancel is offered only for a tee time later than the local clock and not from
			// checkout; a booking for yesterday shows no Cancel button.
			if (resvResponse.TeeTimeTeeDateTime > DateTime.Now && !FromCheckout) {
				CancelButton.IsVisible = true;
			} else {
				CancelButton.IsVisible = false;
			}

			ShareButton.Clicked += ShareButton_Clicked;

			messages = Resolver.Resolve<ELMEREN.MibeTec.Models.IMessages> ();
		}

		async void ShareButton_Clicked (object sender, EventArgs e)
		{
			string res = await DisplayActionSheet ("Share With", "Cancel", null, "Email", "Text");
			string subject = myModel.CourseName + " Tee Time";
			// Picking Cancel or dismissing the sheet matches neither case, so nothing is sent.
			switch (res) {
			case "Email":
				messages.SendEmail (subject, myModel.EmailContent);
				break;
			case "Text":
				messages.SendSMS (subject, myModel.TextContent);
				break;
			}
		}



		async void CancelButton_Clicked (object sender, EventArgs e)
		{
			var ans = await this.DisplayAlert ("Cancel", "Are you sure you want to cancel this reservation?", "Yes", "No");
			if (!ans) {
				return;
			}
			var response = await Global.Instance.ServiceProxy.CancelReservation (resvResponse.Id, "Cancelled from Mobile App");
			// An error number of 0 means success; any other value shows the errors and leaves this
			// page open.
			if (response.Error.Number == 0) {
				await this.DisplayAlert("Reservation Cancelled", "Your reservation has been cancelled", "OK");
				NavigationHelpers.BackToRoot (Navigation);
			} else {
				await this.DisplayErrors (response.Error);
			}

		}


		void CloseButton_Clicked (object sender, EventArgs e)
		{
			NavigationHelpers.BackToRoot (this.Navigation);
		}

		void GoBack ()
		{
		}
		protected override bool OnBackButtonPressed ()
		{
			if (FromCheckout) { 
				return false;
			}
			myModel.IsWaiting = true;
			myModel.IsWaiting = false;
			return base.OnBackButtonPressed ();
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
			// Each row gets 20 units, so 3 amenities give a HeightRequest of 60 and an empty list
			// gives 0.
			listAmenity.HeightRequest = 20 * myModel.Amenities.Count;
			listTime.HeightRequest = 20 * myModel.StartTimes.Count;
			listAdjustments.HeightRequest = 20 * myModel.Adjustments.Count;
			myModel.IsWaiting = false;

		}

		void ListAmenity_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection keeps a tapped row from staying highlighted; the resulting
			// second event with a null item just sets null again.
			listAmenity.SelectedItem = null;
		}

	}
}
