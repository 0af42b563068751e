/*
 * A Xamarin.Forms page for giving balance to a buddy. Each time it appears it loads the buddy
 * list, the balance and the gift options from the service proxy, fills GiveCashModel, and enables
 * Next only while the model reports IsComplete. Next asks the service for the gift incentive
 * amount and pushes a confirmation page built from the model, the chosen buddy and session data.
 * The chosen buddy is shared through Session.MySession.BuddyInfo, so a buddy picked on another
 * page shows here when this page reappears.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MibeTec.Model;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;
using MibeTecServiceProxy;

namespace MibeTec
{
	public partial class GiveCash : ContentPage
	{
		/// <summary>
		/// Set by RefreshData from the session, or else from the first listed buddy; stays null
		/// when the list is empty.
		/// </summary>
		BuddyInfo buddy;
		GiveCashModel GiveModel;

		/// <summary>
		/// True when the service returned at least one buddy; it decides whether the select button
		/// opens SelectBuddy or AddBuddy.
		/// </summary>
		private bool HasBuddies { get; set; }

		public GiveCash ()
		{
			InitializeComponent ();

			NavigationPage.SetHasNavigationBar (this, false);

			// create the view model
			GiveModel = new GiveCashModel();

			GiveModel.MibeTecDisplayName = Session.MySession.MibeTecDisplayName;

			BindingContext = GiveModel;

			BuddySelect.Clicked += BuddySelect_Clicked;
			NextButton.Clicked += NextButton_Clicked;
			AmountText.Unfocused += AmountText_Unfocused;

			// Re-running CheckComplete whenever the model raises IsComplete keeps the Next button
			// in step with the fields as they change.
			GiveModel.PropertyChanged += GiveModel_PropertyChanged;

			ReloadButton.Clicked += ReloadButton_Clicked;
		}
		async void ReloadButton_Clicked(object sender, EventArgs e)
		{
			// buy mibetec
			var reload = new Reload();
			reload.IsGift = true;
			NavigationHelpers.PopToPage = this;
			await Navigation.PushAsync(reload);
		}
		void GiveModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsComplete") {
				CheckComplete();
			}
		}	

		void AmountText_Unfocused(object sender, FocusEventArgs e)
		{
			// Amounts are reformatted only when focus leaves the field, and the button state is
			// then checked again.
			GiveModel.ReformatAmounts();
			CheckComplete();
		}

		void BuddySelect_Clicked (object sender, EventArgs e)
		{
			if (HasBuddies) {
				Navigation.PushAsync (new SelectBuddy ());
			} else {
				Navigation.PushAsync (new AddBuddy ());
			}
		}

		async void NextButton_Clicked (object sender, EventArgs e)
		{
			GiveModel.IsWaiting = true;
			// The incentive amount returned here becomes GetAmount on the confirmation page, next
			// to the amount sent.
			var resp = await Global.Instance.ServiceProxy.GetGiftIncentiveAmount(GiveModel.Amount);
			if (resp.Error != Error.None) {
				GiveModel.IsWaiting = false;
				await this.DisplayErrors (resp.Error);
				return;
			}

			// GiftTo joins the nickname and the email in parentheses, with no space between them.
			// A null message becomes an empty string.
			GiveCashConfirmModel model = new GiveCashConfirmModel {
				GiftTo = buddy.NickName + "(" + buddy.EmailAddress + ")",
				SendAmount = GiveModel.Amount,
				Message = GiveModel.Message ?? "",
				GetAmount = resp.Amount,
				GiftFrom = Session.MySession.CustomerInfo.EmailAddress,
				MibeTecShortName = Session.MySession.MibeTecShortName,
				MibeTecDisplayName = Session.MySession.MibeTecDisplayName,
			};
			await Navigation.PushAsync(new GiveCashConfirm(model));
		}

		protected override async void OnAppearing ()
		{
			base.OnAppearing ();
			await RefreshData ();


		}

		public async Task RefreshData() {
			// check buddy
			GiveModel.IsWaiting = true;

			var buddyListResp = await Global.Instance.ServiceProxy.GetBuddyList ();
			if (buddyListResp.Error != Error.None) {
				GiveModel.IsWaiting = false;
				await this.DisplayErrors (buddyListResp.Error);
				return;
			}
			HasBuddies = buddyListResp.Buddies.Count > 0;
			// A buddy already in the session takes precedence. Otherwise the first listed buddy is
			// chosen and written back so later visits keep it.
			buddy = Session.MySession.BuddyInfo;
			if (buddy == null && buddyListResp.Buddies.Count > 0) {
				buddy = buddyListResp.Buddies.FirstOrDefault ();
				Session.MySession.BuddyInfo = buddy;
			}
			if (buddy == null) {
				BuddySelect.Text = " Add ";
				GiveModel.BuddyNickName = "";
				GiveModel.BuddyEmail = "";
			} else {
				BuddySelect.Text = " Select ";
				GiveModel.BuddyNickName = buddy.NickName;
				GiveModel.BuddyEmail = buddy.EmailAddress;
			}

			// retrieve mibetec balance
			var gcBal = await Global.Instance.ServiceProxy.GetMibeTecBalance();
			if (gcBal.Error != Error.None) {
				GiveModel.IsWaiting = false;
				await this.DisplayErrors (gcBal.Error);
				return;
			}

			var options = await Global.Instance.ServiceProxy.GetMibeTecOptions();
			if (options.Error != Error.None) {
				GiveModel.IsWaiting = false;
				await this.DisplayErrors (options.Error);
				return;
			}
			// Uses ?., so TopMessage is null when no option has the Gift button.
			GiveModel.TopMessage = options.Options.Where(o => o.Button == MibeTecButton.Gift).FirstOrDefault()?.PageDescription;

			GiveModel.AccountBalance = gcBal.Balances.AvailableToGiftBalance;
			// Example: a total of 60 with 50 available gives the AVAILABLE title and shows the
			// expiring message; 50 and 50 gives the plain title.
			if (gcBal.Balances.TotalBalance == gcBal.Balances.AvailableToGiftBalance) {
				GiveModel.AccountBalanceTitle = Session.MySession.MibeTecShortName.ToUpper () + " BALANCE";
				GiveModel.ShowExpiringMessage = false;
			} else {
				GiveModel.AccountBalanceTitle = "AVAILABLE " + Session.MySession.MibeTecShortName.ToUpper () + " BALANCE";
				GiveModel.ShowExpiringMessage = true;
			}

			// Reached only after all three calls succeed; an early return leaves the button as it
			// was.
			CheckComplete ();
			GiveModel.IsWaiting = false;

		}

		public void CheckComplete()
		{
			if (GiveModel.IsComplete) {
				NextButton.IsEnabled = true;
				NextButton.BackgroundColor = Color.White;
			} else {
				NextButton.IsEnabled = false;
				var gray = Color.Gray;
				if (Device.RuntimePlatform == Device.iOS) {
					gray = Color.FromHex("DDDDDD");
				}
				NextButton.BackgroundColor = gray;
			}
		}



	}
}
