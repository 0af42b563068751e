/*
 * A Xamarin.Forms page that shows an account's balance, expiring balance, action buttons and
 * recent transactions, all bound through a MibeTecModel. The constructor wires four buttons to
 * page pushes, list selection to a Transactions page, and a tap on the expiring-balance area to
 * LoadPage. Each time the page appears, RefreshData asks the service proxy for the balance, then
 * the options, then the transactions, and stops at the first error. Account status and the
 * returned options decide which buttons are visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using MibeTec.Converters;
using MibeTec.Model;
using ELMEREN.MibeTec.Models;
using MibeTec.Controls;
using AdvancedTimer.Forms.Plugin.Abstractions;

namespace MibeTec
{
	public partial class MibeTecPage : ContentPage
	{
		/// <summary>
		/// Set only after a full refresh succeeds, so a cached transaction result still fills the
		/// list on the first load but is ignored on later refreshes.
		/// </summary>
		bool isInitialized = false;
		MibeTecModel _model;
		/// <summary>
		/// Ensures only one Transactions page is pushed per visit; OnAppearing resets it.
		/// </summary>
		bool showingTrans = false;

		public MibeTecPage()
		{
			InitializeComponent ();

			NavigationPage.SetHasNavigationBar(this, false);

			_model = new MibeTecModel();
            _model.MibeTecDisplayName = Session.MySession.MibeTecDisplayName;
            _model.MibeTecShortName = Session.MySession.MibeTecShortName;

			// Each command pushes a new page without awaiting it; returning triggers OnAppearing
			// and a fresh refresh.
			PayButton.Command = new Command (PushPay);
			ReloadButton.Command = new Command (PushReload);
			TipButton.Command = new Command (PushTip);
			GiveButton.Command = new Command (PushGive);

			NavBar.PageTitle = Session.MySession.MibeTecDisplayName.ToUpper ();
			BindingContext = _model;


			ListView.ItemSelected += ListView_ItemSelected;

			var tapGestureRecognizer = new TapGestureRecognizer ();
			tapGestureRecognizer.Command = new Command<string> (LoadPage);
			tapGestureRecognizer.CommandParameter = "showExpiringBalances";


			stkExpiringBalance.GestureRecognizers.Add (tapGestureRecognizer);

		}

		async void ListView_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection lets the same row be chosen again later.
			ListView.SelectedItem = null;

			if (!showingTrans) {
				showingTrans = true;
				await Navigation.PushAsync (new Transactions ());
			}
		}

		public void PushPay()
		{
			Navigation.PushAsync (new Pay ());
		}
		public void PushReload()
		{
			Navigation.PushAsync (new Reload ());
		}
		public void PushTip()
		{
			Navigation.PushAsync (new Tip ());
		}
		public void PushGive()
		{
			Navigation.PushAsync (new GiveCash ());
		}



		protected async override void OnAppearing ()
		{
			GlobalPaddingStatic.ApplyPadding (this);
			// Reset here so that, after coming back from Transactions, a list selection can
			// navigate again.
			showingTrans = false;
			base.OnAppearing ();

			await RefreshData ();

		}

		public async Task RefreshData()
		{
			// Every early return below clears IsWaiting before showing the error, so the waiting
			// state never stays on after a failure.
			_model.IsWaiting = true;
			MibeTecBalanceResponse gcBal = await Global.Instance.ServiceProxy.GetMibeTecBalance();

			if (gcBal.Error != ELMEREN.MibeTec.Models.Error.None) 
			{
				_model.IsWaiting = false;
				await this.DisplayErrors (gcBal.Error);
				return;
			}

			_model.AccountBalance = gcBal.Balances.TotalBalance;
			_model.ExpiringBalance = gcBal.Balances.ExpiringBalance;

			MibeTecOptionsResponse optionResponse = await Global.Instance.ServiceProxy.GetMibeTecOptions();

			if (optionResponse.Error != ELMEREN.MibeTec.Models.Error.None) 
			{
				_model.IsWaiting = false;
				await this.DisplayErrors (optionResponse.Error);
				return;
			}

			// Closed hides the whole button area. Suspended hides Gift, Pay and Tip but keeps
			// Reload. PendingClosed hides only Reload. Only buttons named in the options are
			// touched; a button missing from the options keeps its earlier visibility.
			if (gcBal.Status == MibeTecBalanceCustomerStatus.Closed) {
				Buttons.IsVisible = false;

				_model.ShowStatusMessage = true;
				_model.StatusMessage = "You Account is Closed";

			} else {
				Buttons.IsVisible = true;
				_model.ShowStatusMessage = false;

				//Turn on or off button visiblity.
				foreach (MibeTecOption o in optionResponse.Options) 
				{

					switch (o.Button) {
					case MibeTecButton.Gift:
						if (gcBal.Status != MibeTecBalanceCustomerStatus.Suspended) {
							_model.GiveButtonVisible = true;
							_model.GiveButtonName = o.Name;
							_model.GiveButtonText = o.Description;
						} else {
							_model.GiveButtonVisible = false;
						}
						break;
					case MibeTecButton.Pay:
						if (gcBal.Status != MibeTecBalanceCustomerStatus.Suspended) {
							_model.PayButtonVisible = true;
							_model.PayButtonName = o.Name;
							_model.PayButtonText = o.Description;
						} else {
							_model.PayButtonVisible = false;
						}
						break;
					case MibeTecButton.Reload:
						if (gcBal.Status != MibeTecBalanceCustomerStatus.PendingClosed) {
							_model.ReloadButtonVisible = true;
							_model.ReloadButtonName = o.Name;
							_model.ReloadButtonText = o.Description;
						} else {
							_model.ReloadButtonVisible = false;
						}
						break;
					case MibeTecButton.Tip:
						if (gcBal.Status != MibeTecBalanceCustomerStatus.Suspended) {
							_model.TipButtonVisible = true;
							_model.TipButtonName = o.Name;
							_model.TipButtonText = o.Description;
						} else {
							_model.TipButtonVisible = false;
						}
						break;

					}

				}
			}

			TransactionInfoResponse trans = await Global.Instance.ServiceProxy.GetTransactions (1);

			if (trans.Error != ELMEREN.MibeTec.Models.Error.None) {
				_model.IsWaiting = false;
				await this.DisplayErrors (trans.Error);
				return;
			}

			// For example, a first call with FromCache true still fills the list, while a later
			// cached call leaves the current list as it is.
			if (!trans.FromCache || !isInitialized) {


				IEnumerable<TransactionsDetailModel> transactionModels = trans.Transactions.Select (t => new TransactionsDetailModel () {
					Amount = t.Amount,
					CollectedBy = t.CollectedBy,
					GiftBuddy = t.GiftBuddy,
					Message = t.GiftMessage,
					Notes = t.Notes,
					TipAmount = t.TipAmount,
					TransactionDate = t.TransactionDate,
					Type = t.Type,
					Description = t.Description
				});


				_model.Transactions.Clear ();
				_model.Transactions.AddRange (transactionModels);
			}

			// Computed after any rebuild, so a cached refresh reflects the list that was kept.
			_model.ShowTransaction = _model.Transactions.Count > 0;

			_model.IsWaiting = false;
			isInitialized = true;

		}




		public async void LoadPage(string pageName)
		{


			// Only this name, sent by the expiring-balance tap, leads anywhere; any other value
			// does nothing.
			if (pageName == "showExpiringBalances") {
				await Navigation.PushAsync (new ExpiringBalances ());
			} 


		}
	}
}
