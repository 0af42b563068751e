/*
 * A Xamarin.Forms checkout page for a pending reload order. It shows the order's adjustments and
 * amounts through a ReloadCheckoutModel binding context, lets the user apply or remove a promo
 * code and choose a card, then submits the checkout. Each appearance calls RefreshData, which
 * reloads the model from PendingReload and fetches payment options. The promo and card pages
 * report back through callbacks that replace PendingReload or the chosen card before this page
 * appears again. Each server call raises IsWaiting on the model first and lowers it again on its
 * error and success returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReloadCheckout : ContentPage
	{
		public bool IsGift { get; set; }

        /// <summary>
        /// The order being checked out. A promo result replaces it, so later calls use its OrderId
        /// and RefreshData shows its current totals.
        /// </summary>
        PendingReloadOrderResponse PendingReload { get; set; }
        public Model.ReloadCheckoutModel myModel { get; set; }

        /// <summary>
        /// Null until a card is chosen, and a null value stops checkout. UpdateCreditCard stores
        /// only PaymentSourceCreditCard instances here.
        /// </summary>
        public PaymentSource currentCreditCard { get; set; }
        public ReloadCheckout(PendingReloadOrderResponse response, bool isGift)
		{
			InitializeComponent();
			this.PendingReload = response;
            this.IsGift = isGift;
			NavigationPage.SetHasNavigationBar(this, false);
			myModel = new Model.ReloadCheckoutModel();
			this.BindingContext = myModel;

			// Hook up events
			ReloadButton.Clicked += ReloadButton_Clicked;

			// Tapping the add-promo area opens the promo page, and tapping the applied promo
			// removes it.
			stkAddPromo.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(PromoButton_Clicked), });
			stkSelectedPromo.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(RemovePromo), });

			listAdjustments.ItemSelected += ListAdjustments_ItemSelected;

			listMibeTecAmounts.ItemSelected += ListMibeTecAmounts_ItemSelected;

            // Both the add-card row and the current-card row open AddNewCard, so tapping the shown
            // card replaces it rather than editing it.
            stkPayAddCard.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(AddCardTap)
            });
            stkPayCurrentCard.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(AddCardTap)
            });
		}

		private void ListAdjustments_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection at once keeps this list display-only. Setting null raises
			// ItemSelected again with no item, which just clears it again.
			listAdjustments.SelectedItem = null;
		}

		private void ListMibeTecAmounts_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			listMibeTecAmounts.SelectedItem = null;
		}

        private async void ReloadButton_Clicked(object sender, EventArgs e)
        {
            myModel.IsWaiting = true;

            // This check runs after IsWaiting is raised, so it must lower it before returning.
            if(currentCreditCard == null)
            {
                await DisplayAlert("Payment", "Please add a credit card", "OK");
                myModel.IsWaiting = false;
                return;
            }

            var result = await Global.Instance.ServiceProxy.ReloadCheckout(PendingReload.OrderId, currentCreditCard, null, null);
            if (result.Error != Error.None)
            {
                await this.DisplayErrors(result.Error);
                myModel.IsWaiting = false;
                return;
            }

            await DisplayAlert("Success", "Reload Complete!", "OK");
            myModel.IsWaiting = false;

            await Navigation.BackToPage();
        }

        void AddCardTap()
        {
            AddNewCard page = new AddNewCard();
            // The new card is shown once it is saved and stays the card charged: RefreshData on
            // return takes the server's first payment source only while no card is chosen.
            page.OnSave = r =>
            {
                UpdateCreditCard(r.CreditCardInfo);
            };
            Navigation.PushAsync(page);
        }
		async void PromoButton_Clicked()
		{
			ReloadAddPromo page = new ReloadAddPromo(PendingReload);
			// The callback only stores the updated order. The shown totals change when OnAppearing
			// runs RefreshData on return.
			page.OnComplete = r =>
			{
				PendingReload = r;
			};
			await Navigation.PushAsync(page);
		}

		async void RemovePromo()
		{
			myModel.IsWaiting = true;
			// Removes the promo by the model's SelectedPromo id. No page is pushed, so RefreshData
			// is called directly, and it also lowers IsWaiting.
			PendingReloadOrderResponse result = await Global.Instance.ServiceProxy.RemoveReloadPromoCode(PendingReload.OrderId, myModel.SelectedPromo.Id);
			if(result.Error != Error.None)
			{
				await this.DisplayErrors(result.Error);
				myModel.IsWaiting = false;
				return;
			}
			this.PendingReload = result;
			await RefreshData();
		}

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await RefreshData();
        }

		public async Task RefreshData()
		{
			myModel.IsWaiting = true;

            myModel.UpdateModel(this.PendingReload);

			// Each row gets 25 units, so 3 adjustments give a height of 75 and the list fits its
			// content. An empty list gets height 0.
			listAdjustments.HeightRequest = 25 * myModel.Adjustments.Count;
			listMibeTecAmounts.HeightRequest = 25 * myModel.MibeTecAmounts.Count;

            var paymentOptions = await Global.Instance.ServiceProxy.GetReloadPaymentOptions();
            if (paymentOptions.Error != Error.None)
            {
                myModel.IsWaiting = false;
                await this.DisplayErrors(paymentOptions.Error);
                return;
            }
            // A card is filled in only when none is chosen, so a card saved in AddNewCard survives
            // later refreshes.
            if (currentCreditCard == null)
                UpdateCreditCard(paymentOptions.PaymentSources);
            myModel.IsWaiting = false;
		}

        void UpdateCreditCard(List<PaymentSource> creditCards)
        {
            // Takes the first source, or null for a null or empty list. Null hides the
            // current-card row and shows the add-card row.
            PaymentSource currCard = creditCards != null && creditCards.Count() > 0 ? creditCards[0] : null;
            UpdateCreditCard(currCard);
        }
        void UpdateCreditCard(PaymentSource creditCard)
        {
            // A source that is not a PaymentSourceCreditCard becomes null here. That clears any
            // earlier card and shows the add-card row.
            PaymentSourceCreditCard cc = creditCard as PaymentSourceCreditCard;
            currentCreditCard = cc;
            if (cc != null)
            {
                PaymentSourceCreditCardInfo currCard = cc.SourceInfo;
                myModel.CurrentCard = currCard.MaskedFirstLastFour;
                string imageLocation = "";
                // Card types outside the four listed fall through with no image path chosen.
                switch (currCard.Type)
                {
                    case CreditCardType.AMEX:
                        imageLocation = "MibeTec.Resources.cc_amex.png";
                        break;
                    case CreditCardType.Discover:
                        imageLocation = "MibeTec.Resources.cc_disc.png";
                        break;
                    case CreditCardType.MasterCard:
                        imageLocation = "MibeTec.Resources.cc_mstr.png";
                        break;
                    case CreditCardType.Visa:
                        imageLocation = "MibeTec.Resources.cc_visa.png";
                        break;
                    default:
                        break;
                }
                CurrentCardTypeImage.Source = ImageCatalog.Instance.GetImage(imageLocation);
                stkPayCurrentCard.IsVisible = true;
                stkPayAddCard.IsVisible = false;

            }
            else
            {
                stkPayCurrentCard.IsVisible = false;
                stkPayAddCard.IsVisible = true;
            }
        }
	}
}
