/*
 * Shows a page without a navigation bar, bound to the given confirmation model, which pops itself
 * off the navigation stack when closed.
 */
namespace MibeTec
{
	using System;
	using Xamarin.Forms;
	using MibeTec.Model;

	public partial class Confirmation : ContentPage
	{
        private ConfirmationModel _model;

		public Confirmation (ConfirmationModel model)
		{
			InitializeComponent ();
            NavigationPage.SetHasNavigationBar (this, false);

            _model = model;
            BindingContext = _model;
		}

		/// <summary>
		/// async void lets this serve as an event handler.
		/// </summary>
		public async void onCloseClick(object sender, EventArgs e) {
			await Navigation.PopAsync ();
		}


	}
}
