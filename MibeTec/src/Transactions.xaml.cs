using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MibeTec.Controls;
using MibeTec.Model;

namespace MibeTec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Transactions : ContentPage
	{
		TransactionsModel myModel;

		public Transactions()
		{
			myModel = new TransactionsModel();
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

			BindingContext = myModel;

			ListView.ItemSelected += ListView_ItemSelected;

			// Every "Notification" message from the App reloads the list, even while the page is
			// already showing.
			MessagingCenter.Subscribe<MibeTec.App>(this, "Notification", async (sender) =>
			{
				await RefreshData();
			});
		}

		/// <summary>
		/// Handles when item is selected on list.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">The event args.</param>
		void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection keeps no row highlighted and lets the same row be tapped
			// again; the null assignment raises this handler once more, which only sets null
			// again.
			ListView.SelectedItem = null;
		}

		/// <summary>
		/// Called when screen displays.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();

			await RefreshData();
		}

		/// <summary>
		/// Gets the transactions.
		/// </summary>
		private async System.Threading.Tasks.Task RefreshData()
		{
			// Stays true for the whole service call and row rebuild.
			myModel.IsWaiting = true;

			var result = await Global.Instance.ServiceProxy.GetTransactions(int.MaxValue);

			if (result.Error != ELMEREN.MibeTec.Models.Error.None)
			{
                await this.DisplayErrors(result.Error);
				myModel.IsWaiting = false;
				return;
			}

            stkError.IsVisible = false;

			// Cleared before refilling so repeated refreshes from appearing or notifications never
			// duplicate rows.
			myModel.Transactions.Clear();
			foreach (var t in result.Transactions)
			{
				myModel.Transactions.Add(new TransactionsDetailModel
				{
					Amount = t.Amount,                     
					CollectedBy = t.CollectedBy,
					Notes = t.Notes,                     
					TipAmount = t.TipAmount,                     
					TransactionDate = t.TransactionDate,
					GiftBuddy = t.GiftBuddy,
					Message = t.GiftMessage,
                    Type = t.Type,
                    Description = t.Description,
				});
			}

			// An empty result shows the "No Transactions" label, which each successful refresh
			// hides again before it fills the list.
			if (myModel.Transactions.Count == 0)
			{
                stkError.IsVisible = true;
				lblError.Text = "No Transactions";
			}

			myModel.IsWaiting = false;
		}
	}
}
