/*
 * Backs a feedback page bound to a FeedbackModel: the send button flags waiting, sends the model's
 * feedback through the global service proxy, then shows errors and stays, or confirms and pops
 * back.
 */
using System;
using Xamarin.Forms;

namespace MibeTec
{
    public partial class SendFeedback : ContentPage
    {
        Model.FeedbackModel _model;

        public SendFeedback()
        {
            InitializeComponent();
            _model = new Model.FeedbackModel();
            this.BindingContext = _model;
            NavigationPage.SetHasNavigationBar(this, false);
            sndButton.Clicked += SendButtonClicked;
        }

        private async void SendButtonClicked(object sender, EventArgs e)
        {
            _model.IsWaiting = true;
            
            var result = await Global.Instance.ServiceProxy.SendFeedback(_model.Feedback);
            // Cleared before the error check, so both outcomes reset the waiting flag.
            _model.IsWaiting = false;
            if (result.Error != ELMEREN.MibeTec.Models.Error.None)
            {
                await this.DisplayErrors(result.Error);
                return;
            }
            await DisplayAlert("Success", "Your Feedback Has Been Sent", "OK");
            // Runs only after the success alert is dismissed.
            await Navigation.PopAsync();
        }
    }
}
