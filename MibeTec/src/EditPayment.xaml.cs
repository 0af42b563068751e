/*
 * Shows the customer's current payment card and opens a page for adding a new one. Each time the
 * page appears it loads customer info and shows the card, unless it is returning from the add-card
 * page, whose OnSave callback reports the new card instead. A shared ProfileModel is the binding
 * context, and its IsWaiting flag is set while appearance runs.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using MibeTec.Model;
using ELMEREN.MibeTec.Models;

namespace MibeTec
{
	public partial class EditPayment : ContentPage
	{
        /// <summary>
        /// Set before pushing the add-card page so the next OnAppearing skips the reload and keeps
        /// the card reported by OnSave.
        /// </summary>
        bool RunningPopup = false;
        ProfileModel ProfileModel;

		public EditPayment ()
		{
			InitializeComponent ();

			NavigationPage.SetHasNavigationBar (this, false);

            ProfileModel = new ProfileModel();

			this.BindingContext = ProfileModel;

			TapGestureRecognizer gr = new TapGestureRecognizer();
			gr.Command = new Command(AddCardTap);
			stkAddCard.GestureRecognizers.Add(gr);
		}

		void AddCardTap()
		{
			RunningPopup = true;
			AddNewCard addCardPage = new AddNewCard();
			addCardPage.OnSave = r => this.UpdateCreditCard(r.CreditCardInfo);
			Navigation.PushAsync(addCardPage);
		}

		protected async override void OnAppearing ()
		{    
            ProfileModel.IsWaiting = true;
			base.OnAppearing ();

			if (!RunningPopup)
			{
				await this.RefreshData();
			}

			RunningPopup = false;

            ProfileModel.IsWaiting = false;
		}

		async Task RefreshData()
		{
			var info = await Global.Instance.ServiceProxy.GetCustomerInfo();
			if (info.Error.Number == 0)
			{
                this.ProfileModel.SetValues(info.Customer);
			}

			// Runs even when the error number is nonzero.
			this.UpdateCreditCard(info.Customer.PaymentSource);
		}

		void UpdateCreditCard(PaymentSource source)
		{
			// A null source or a non-card source hides the card row.
			var card = (source as PaymentSourceCreditCard)?.SourceInfo;
			if (card != null)
			{
				ProfileModel.CurrentCard = card.MaskedFirstLastFour;
				string res = "";
				// Maps the card type to an embedded image resource name.
				switch (card.Type){
					case CreditCardType.AMEX: res = "MibeTec.Resources.cc_amex.png"; break;
					case CreditCardType.Discover: res = "MibeTec.Resources.cc_disc.png"; break;
					case CreditCardType.MasterCard: res = "MibeTec.Resources.cc_mstr.png"; break;
					case CreditCardType.Visa: res = "MibeTec.Resources.cc_visa.png"; break;
					default: break;
				}
				CurrentCardTypeImage.Source = ImageCatalog.Instance.GetImage(res);
				stkCurrentCard.IsVisible = true;
			}
			else
			{
				stkCurrentCard.IsVisible = false;
			}
		}
	}
}
