/*
 * Lists the user's buddies from the service and lets one be picked. RefreshData runs on every
 * appearance, keeps the model's waiting flag on during the fetch and passes the list to the model.
 * Tapping a row finds the matching record in the saved response, stores it in the session and pops
 * the page. The forward button pushes AddBuddy instead.
 */
using ELMEREN.MibeTec.Models;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MibeTec;
using Xamarin.Forms.Xaml;
using MibeTec.Controls;
using MibeTec.Model;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace MibeTec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectBuddy : ContentPage
	{
		SelectBuddyModel _model;
		/// <summary>
		/// Last server response. The selection handler looks up records here by ID, so RefreshData
		/// must have loaded it first.
		/// </summary>
		BuddyListResponse buddies;

		public SelectBuddy ()
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, false);
			NavBar.ForwardCommand = new Command (AddBuddy);
			NavBar.ForwardText = "Add New";
            NavBar.ShowForwardButton = true;
            NavBar.ShowBackButton = true;
			_model = new SelectBuddyModel ();
			ListView.ItemSelected += ListView_ItemSelected;
			BindingContext = _model;
		}

		public async void AddBuddy()
		{
			await Navigation.PushAsync(new AddBuddy());
		}

		void ListView_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
            // Clearing the selection raises ItemSelected again with a null item, which the check
            // below ignores.
            ListView.SelectedItem = null; // This will avoid to select the item visually

            if (e.SelectedItem == null)
            {
                return;
            }

			BuddyModel buddy = (BuddyModel)e.SelectedItem;
			// FirstOrDefault returns null when no ID matches, and that null is then stored in the
			// session.
			var selectBuddyInfo = buddies.Buddies.FirstOrDefault(b => b.Id == buddy.ID);
			Session.MySession.BuddyInfo = selectBuddyInfo;

			Navigation.PopAsync();
		
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// Because this runs on each appearance, returning from AddBuddy reloads the list.
			await RefreshData();
		}

		public async Task RefreshData()
		{
            _model.IsWaiting = true;
            // Get buddy list from server
            buddies = await Global.Instance.ServiceProxy.GetBuddyList();

            if(buddies.Error != Error.None)
            {
                // The flag is cleared before the error display so the waiting state does not stay
                // on.
                _model.IsWaiting = false;
                await this.DisplayErrors(buddies.Error);
                return;
            }

            _model.IsWaiting = false;

			_model.UpdateBuddies(buddies.Buddies);
		}
	}

}
