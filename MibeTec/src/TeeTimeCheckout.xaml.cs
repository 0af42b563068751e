/*
 * Runs the checkout screen for a pending tee-time reservation, keeping the latest reservation
 * response and replacing it whenever the promo or reward pages or a removal call return a newer
 * one. Each time the page appears, RefreshData fetches the balance, rebuilds the view model from
 * the reservation and balance, and sizes the lists. It then fetches payment options to show either
 * the first saved card or an add-card prompt. The reserve button confirms the policy if needed and
 * checks out, paying from the balance or the card. The nav bar back action always releases the
 * hold, but the hardware back press hands the reservation to an add-ons page beneath this one
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;
using MibeTec.Model;

namespace MibeTec
{
    public partial class TeeTimeCheckout : ContentPage
    {
        /// <summary>
        /// View model set as the page's BindingContext; its IsWaiting flag is raised around each
        /// service call and lowered again on both the error and success paths.
        /// </summary>
        private TeeTimeCheckoutModel myModel { get; set; }
        /// <summary>
        /// Reservation every service call here uses through its ReservationId; it is replaced by
        /// responses from the promo and reward pages and from RemovePromo, so the next refresh
        /// shows current totals.
        /// </summary>
        private PendingReservationResponse resvResponse { get; set; } 

        public TeeTimeCheckout(PendingReservationResponse resv)
        {
            InitializeComponent();
            this.resvResponse = resv;
            NavigationPage.SetHasNavigationBar(this, false);
            NavBar.BackPressed += new Action(ReleaseHold);

            // Create the view model instance
            myModel = new TeeTimeCheckoutModel();
            // Set the screen's binding context to the view model.
            this.BindingContext = myModel;

            this.listAmenity.ItemSelected += ListAmenity_ItemSelected;
            this.ReserveButton.Clicked += ReserveButton_Clicked;
            this.CCButton.Clicked += this.CCButtonClicked;
            this.GCButton.Clicked += this.GCButtonClicked;

            // The add-card prompt and the current-card row both open the add-card page, so tapping
            // a shown card lets the user replace it.
            stkPayAddCard.GestureRecognizers.Add(new TapGestureRecognizer {
                Command = new Command(AddCardTap) });
            
            stkPayCurrentCard.GestureRecognizers.Add(new TapGestureRecognizer {
                Command = new Command(AddCardTap) });
            
            stkAddPromo.GestureRecognizers.Add(new TapGestureRecognizer {
                Command = new Command(PromoButton_Clicked)});
            
            stkAddRewards.GestureRecognizers.Add(new TapGestureRecognizer {
                Command = new Command(RedeemButton_Clicked)});

            // Tapping the selected promo or reward removes it on the server rather than just
            // hiding it.
            stkSelectedPromo.GestureRecognizers.Add(new TapGestureRecognizer {
                Command = new Command(RemovePromo)
            });
            
            stkSelectedReward.GestureRecognizers.Add(new TapGestureRecognizer {
                Command = new Command(RemoveReward)
            });

            listAdjustments.ItemSelected += ListAdjustments_ItemSelected;

            ReloadButton.Clicked += ReloadButton_Clicked;
        }

        private async void ReloadButton_Clicked(object sender, EventArgs e)
        {
            NavigationHelpers.PopToPage = this;
            await Navigation.PushAsync(new Reload());
        }

        private void CCButtonClicked(object sender, EventArgs e)
        {
            // Acts only while the balance is selected, so tapping the button that is already
            // active does nothing.
            if (myModel.UsingMibeTec)
            {
                myModel.UsingCreditCard = true;
                UpdateGCCCButtons();
            }
        }

        private void GCButtonClicked(object sender, EventArgs e)
        {
            if (myModel.UsingCreditCard)
            {
                myModel.UsingMibeTec = true;
                UpdateGCCCButtons();
            }
        }

        /// <summary>
        /// The selected method's button is painted white with black text and the other transparent
        /// with white text; only UsingMibeTec decides, so UsingMibeTec false highlights the card
        /// button.
        /// </summary>
        private void UpdateGCCCButtons()
        {
            if (myModel.UsingMibeTec == false)
            {
                CCButton.BackgroundColor = Color.White;
                CCButton.TextColor = Color.Black;
                GCButton.BackgroundColor = Color.Transparent;
                GCButton.TextColor = Color.White;

            }
            else
            {
                GCButton.BackgroundColor = Color.White;
                GCButton.TextColor = Color.Black;
                CCButton.BackgroundColor = Color.Transparent;
                CCButton.TextColor = Color.White;
            }
        }

        private void ListAdjustments_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at once keeps the adjustment rows display-only, so a tap
            // leaves no highlight.
            listAdjustments.SelectedItem = null;
        }

        private void PromoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            this.RemovePromo(e.SelectedItem as TeeTimePromos);
        }

        private async void RedeemButton_Clicked()
        {
            TeeTimeRedeemRewards page = new TeeTimeRedeemRewards(this.resvResponse);
            // The callback only stores the returned reservation; OnAppearing refreshes when this
            // page is shown again, and that refresh displays the new totals.
            page.OnComplete = (r) => { this.resvResponse = r; };
            await Navigation.PushAsync(page);
        }

        private async void PromoButton_Clicked()
        {
            TeeTimeAddPromo page = new TeeTimeAddPromo(this.resvResponse);
            page.OnComplete = (r) => { this.resvResponse = r; };
            await Navigation.PushAsync(page);
        }

        private void RemovePromo() {
            this.RemovePromo(myModel.SelectedPromo);
        }

        private void RemoveReward() {
            // The selected reward goes through the same promo removal call, since it is a
            // TeeTimePromos as well.
            this.RemovePromo(myModel.SelectedReward);
        }

        /// <summary>
        /// On error the stored reservation is left unchanged and only the waiting flag is cleared;
        /// on success the new response is stored and RefreshData clears the flag after rebuilding
        /// the model.
        /// </summary>
        private async void RemovePromo(TeeTimePromos promo) {
            myModel.IsWaiting = true;

            PendingReservationResponse resp = 
                await Global.Instance.ServiceProxy.RemovePromoCode(this.resvResponse.ReservationId, promo.Id);
            
            if (resp.Error != Error.None)
            {
                myModel.IsWaiting = false;
                await this.DisplayErrors(resp.Error);
                return;
            }
            this.resvResponse = resp;
            await this.RefreshData();
        }

        private void AddCardTap() {
            // push the Add Card page with an Action that shows the saved card on this page
            AddNewCard newCard = new AddNewCard();
            newCard.OnSave = (r) =>
            {
                // The saved card is shown at once, but the refresh on returning to this page
                // reloads payment options and then shows the first card from the server's list.
                this.UpdateCreditCard(r.CreditCardInfo);
            };
            Navigation.PushAsync(newCard);
        }
        

        private async void ReleaseHold() {
            // The response is not checked, and as an async void method its callers move on without
            // waiting for it.
            await Global.Instance.ServiceProxy.ReleaseHold(this.resvResponse.ReservationId);
        }

        private async void ReserveButton_Clicked(object sender, EventArgs e)
        {
            myModel.IsWaiting = true;
            // The terms prompt is skipped once the policy is confirmed; answering No clears the
            // waiting flag and stops before any checkout call.
            if (!myModel.TeeTimePolicyConfirmed) {
                if(!await DisplayAlert("I Accept the Tee Time Terms & Policy", myModel.TeeTimeDescription, "Yes", "No")) {
                    myModel.IsWaiting = false;
                    return;
                }
            }

            // Passing true pays from the balance; false pays with the credit card.
            CheckoutResponse resp = await Global.Instance.ServiceProxy.Checkout(this.resvResponse.ReservationId, myModel.UsingMibeTec);

            if (resp.Error != Error.None)
            {
                await this.DisplayErrors(resp.Error);
                myModel.IsWaiting = false;
                return;
            }

            myModel.IsWaiting = false;
            await this.Navigation.PushAsync(new ReservationConfirmation(resp, true));
        }

        protected override bool OnBackButtonPressed()
        {
            myModel.IsWaiting = true;
            // If the previous page is the TeeTimeAddOns page, hand it the current reservation;
            // otherwise release the hold on the current resv.
            TeeTimeAddOns prevPage = Navigation.NavigationStack
                    .Reverse()
                    .Skip(1)
                    .FirstOrDefault() as TeeTimeAddOns;
            // Reversing the stack and skipping one yields the page beneath this one: for [Home,
            // TeeTimeAddOns, this] that is TeeTimeAddOns, which gets the reservation with its
            // promos and rewards, and the hold is kept; any other page beneath causes the hold to
            // be released.
            if (prevPage != null) {
                prevPage.resvResponse = this.resvResponse;
            } else {
                this.ReleaseHold();
            }
            myModel.IsWaiting = false;
            return base.OnBackButtonPressed();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returns from the promo, reward, add-card and
            // reload pages, so their changes show here.
            await RefreshData();
        }

        public async System.Threading.Tasks.Task RefreshData() {
            myModel.IsWaiting = true;
            // The balance is fetched first; if it fails, the model is not updated and payment
            // options are not requested.
            MibeTecBalanceResponse resp = await Global.Instance.ServiceProxy.GetMibeTecBalance();

            if (resp.Error != Error.None)
            {
                myModel.IsWaiting = false;
                await this.DisplayErrors(resp.Error);
                return;
            }

            myModel.UpdateModel(this.resvResponse, resp);

            UpdateGCCCButtons();
            
            // Each row gets 20 units of height, so 3 amenities give 60 and an empty list gives 0.
            listAmenity.HeightRequest = (20 * myModel.Amenities.Count);
            listTime.HeightRequest = (20 * myModel.StartTimes.Count);
            listAdjustments.HeightRequest = (20 * myModel.Adjustments.Count);

            ReloadPaymentSourcesResponse paymentOptions = await Global.Instance.ServiceProxy.GetReloadPaymentOptions();
            if (paymentOptions.Error != Error.None)
            {
                myModel.IsWaiting = false;
                await this.DisplayErrors(paymentOptions.Error);
                return;
            }
            
            this.UpdateCreditCard(paymentOptions.PaymentSources);

            myModel.TeeDateTimeFull = " " + myModel.TeeDateTimeFull;

            myModel.IsWaiting = false;
        }

        private void UpdateCreditCard(List<PaymentSource> creditCards)
        {
            // Only the first payment source is used; a null or empty list passes null, which shows
            // the add-card prompt.
            PaymentSource ccInfo = (creditCards != null && creditCards.Count() > 0) ? 
                creditCards[0] : null;
            this.UpdateCreditCard(ccInfo);
        }

        private void UpdateCreditCard(PaymentSource creditCard)
        {
            // Sources that are not credit cards fail the cast and are treated like no card.
            PaymentSourceCreditCard cardToUpdate =
                creditCard as PaymentSourceCreditCard;
            if (cardToUpdate != null)
            {
                PaymentSourceCreditCardInfo ccInfo = cardToUpdate.SourceInfo;
                myModel.CurrentCard = ccInfo.MaskedFirstLastFour;
                string imageName = "";
                // Only the four listed card types choose an image name.
                switch (ccInfo.Type)
                {
                    case CreditCardType.AMEX:
                        imageName = "MibeTec.Resources.cc_amex.png";
                        break;
                    case CreditCardType.Discover:
                        imageName = "MibeTec.Resources.cc_disc.png";
                        break;
                    case CreditCardType.MasterCard:
                        imageName = "MibeTec.Resources.cc_mstr.png";
                        break;
                    case CreditCardType.Visa:
                        imageName = "MibeTec.Resources.cc_visa.png";
                        break;
                    default:
                        break;
                }
                this.CurrentCardTypeImage.Source = global::MibeTec.ImageCatalog.Instance.GetImage(imageName);
                // The else branch does the reverse, so exactly one of the current-card row and the
                // add-card prompt is visible.
                stkPayCurrentCard.IsVisible = true;
                stkPayAddCard.IsVisible = false;
            }
            else
            {
                stkPayCurrentCard.IsVisible = false;
                stkPayAddCard.IsVisible = true;
            }
        }

        void ListAmenity_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clears the selection so tapped amenity rows stay unhighlighted.
            listAmenity.SelectedItem = null;
        }
    }
}
