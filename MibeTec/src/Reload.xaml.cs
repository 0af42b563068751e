/*
 * Shows the current balance and a list of reload amounts, and starts a reload order for the chosen
 * amount. Each time the page appears, RefreshData fetches the balance and then the reload info. It
 * then rebuilds both the view-model's ReloadAmounts list and the on-screen controls, keeping them
 * in the same price order. Raising "NextEnabled" makes the page enable or disable the Next button.
 * Next builds a pending order from the stored ReloadInfo and opens the checkout page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using ELMEREN.MibeTec.Models;

using MibeTec.Controls;

namespace MibeTec
{
	public partial class Reload : ContentPage
	{
		/// <summary>
		/// Passed unchanged to ReloadCheckout when Next succeeds.
		/// </summary>
		public bool IsGift { get; set; }

		/// <summary>
		/// Set only after both service calls in RefreshData succeed; NextButtonClicked reads its
		/// ReloadAmounts.
		/// </summary>
		ReloadInfoResponse ReloadInfo { get; set; }

		public Model.ReloadModel ReloadModel { get; set; }

		public Reload ()
		{
			InitializeComponent ();

			NavigationPage.SetHasNavigationBar(this, false);

			ReloadModel = new Model.ReloadModel ();

			BindingContext = ReloadModel;
			ReloadModel.PropertyChanged += ReloadModel_PropertyChanged;

			NextButton.Clicked += NextButtonClicked;

			// Grows RelativeBalance so the balance text fits, with 9.5 extra; a 40-high text in a
			// 30-high container gives a height request of 49.5.
			LayoutChanged += delegate(object sender, EventArgs args) {
				if(RelativeBalance.Height < BalanceText.Height) {
					RelativeBalance.HeightRequest = BalanceText.Height + 9.5;
				}
				};

			BalanceText.SizeChanged += Balance_SizeChanged;
		}

		void ReloadModel_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The button state follows SelectedAmount, not the value of NextEnabled itself.
			if (e.PropertyName == "NextEnabled") {
				if(ReloadModel.SelectedAmount == null) {
					NextButton.IsEnabled = false;
					Color buttonColor = Color.Gray;
					// On iOS the disabled button is a lighter gray than on other platforms.
					if(Device.RuntimePlatform == Device.iOS)
						buttonColor = Color.FromHex("DDDDDD");
					NextButton.BackgroundColor = buttonColor;
				}
				else {
					NextButton.IsEnabled = true;
					NextButton.BackgroundColor = Color.White;
				}
			}
		}

		void Balance_SizeChanged (object sender, EventArgs e)
		{
		}

		async void NextButtonClicked (object sender, EventArgs e)
		{
			// Each exit path below sets IsWaiting back to false before showing errors or
			// navigating.
			ReloadModel.IsWaiting = true;

			var reloadAmount = ReloadInfo.ReloadAmounts.FirstOrDefault (ri => ri.ProductId == ReloadModel.SelectedAmount.Id);

			PendingReloadOrderResponse pendingReloadResponse = await Global.Instance.ServiceProxy.BuildReloadOrder(reloadAmount);
			if(pendingReloadResponse.Error != Error.None) {
				ReloadModel.IsWaiting = false;
				await this.DisplayErrors(pendingReloadResponse.Error);
				return;
			}

			ReloadModel.IsWaiting = false;
			await Navigation.PushAsync (new ReloadCheckout(pendingReloadResponse, IsGift));
		}

		protected override async void OnAppearing ()
		{
			base.OnAppearing ();

			await RefreshData ();
		}

		public async System.Threading.Tasks.Task RefreshData ()
		{
			ReloadModel.IsWaiting = true;

			MibeTecBalanceResponse balanceResponse = await Global.Instance.ServiceProxy.GetMibeTecBalance();
			if(balanceResponse.Error != Error.None) {
				ReloadModel.IsWaiting = false;
				await this.DisplayErrors(balanceResponse.Error);
				return;
			}

			ReloadModel.FullBalance = balanceResponse.Balances.TotalBalance;

			ReloadInfoResponse reloadInfo = await Global.Instance.ServiceProxy.GetReloadInfo ();
			if(reloadInfo.Error != Error.None) {
				ReloadModel.IsWaiting = false;
				await this.DisplayErrors(reloadInfo.Error);
				return;
			}

			ReloadInfo = reloadInfo;
			ReloadModel.Description = reloadInfo.Description;

			// Both lists are cleared so that appearing again does not duplicate the options.
			ReloadModel.ReloadAmounts.Clear ();
			ReloadOptions.Children.Clear ();
			// Sorted by ascending price, so prices 20, 5 and 10 show as 5, 10, 20.
			foreach (var ra in reloadInfo.ReloadAmounts.OrderBy (ra => ra.Price)) {
				var reloadAmount = new Model.ReloadAmount (ReloadModel)
				{
					Amount = ra.Amount,
					Price = ra.Price,
					IsSelected = false,
					Id = ra.ProductId,
					Expires = ra.Expires
				};
				ReloadModel.ReloadAmounts.Add (reloadAmount);

				MibeTec.Controls.ReloadAmount reloadContrl = new MibeTec.Controls.ReloadAmount ();
				reloadContrl.BindingContext = reloadAmount;
				reloadContrl.SetBinding (MibeTec.Controls.ReloadAmount.AmountProperty, new Binding ("Amount"));
				reloadContrl.SetBinding (MibeTec.Controls.ReloadAmount.PriceProperty, new Binding ("Price"));
				reloadContrl.SetBinding (MibeTec.Controls.ReloadAmount.IsSelectedProperty, new Binding ("IsSelected"));
				reloadContrl.SetBinding (MibeTec.Controls.ReloadAmount.ExpiresProperty, new Binding ("Expires"));

				ReloadOptions.Children.Add (reloadContrl);
			}

			ReloadModel.NextEnabled = ReloadModel.ReloadAmounts.Any (x => x.IsSelected);
			// Raised explicitly so ReloadModel_PropertyChanged refreshes the Next button after the
			// rebuild.
			ReloadModel.OnPropertyChanged ("NextEnabled");

			ReloadModel.IsWaiting = false;
		}
	}
}
