/*
 * Collects card details through a bound CreditCardEntryModel and saves them when the add button is
 * tapped. It first fetches the customer's info, then saves the card using the customer's first and
 * last name. On success it hands the response to OnSave and pops the page; if either call fails,
 * it clears the waiting flag and shows the errors.
 */
using System;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddNewCard : ContentPage
	{
		public Action<SaveCreditCardResponse> OnSave { get; set; } = delegate { }; // default no-op so OnSave can always be invoked

		MibeTec.Model.CreditCardEntryModel CCModel;

		public AddNewCard()
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, false);


			CCModel = new Model.CreditCardEntryModel();
			this.BindingContext = CCModel;

			AddButton.Clicked += AddButton_Clicked;
		}

		async void AddButton_Clicked (object sender, EventArgs e)
		{
			CCModel.IsWaiting = true;

			var customerInfo = await Global.Instance.ServiceProxy.GetCustomerInfo ();

			var errors = customerInfo.Error;

			if (errors.Number == 0) {

				var creditInfo = await Global.Instance.ServiceProxy.SaveCreditCard (CCModel.CreditCardNumber ?? String.Empty, CCModel.ExpMonth.GetValueOrDefault (), CCModel.ExpYear.GetValueOrDefault (), customerInfo.Customer.FirstName, customerInfo.Customer.LastName, CCModel.PostalCode);

				errors = creditInfo.Error;

				if (errors.Number == 0) {
					OnSave (creditInfo);

					await Navigation.PopAsync ();
					return;
				}

			}
			

			// Reached when either call returns a nonzero error number; errors then holds whichever
			// response failed last.
			CCModel.IsWaiting = false;

			await this.DisplayErrors (errors);

		}
	}
}
