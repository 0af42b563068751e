/*
 * Shows the user's reward programs: each time the page appears it fetches reward info, rebuilds
 * the bound model's program list and one ReservationRewards control per program in step, and shows
 * a "No Reward Programs" message when none come back.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;

namespace MibeTec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Rewards : ContentPage
    {

        RewardsModel myModel;

        public Rewards()
        {
            myModel = new RewardsModel();
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            this.BindingContext = myModel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // IsWaiting stays true across the awaited fetch and is reset on both the error and
            // success paths.
            myModel.IsWaiting = true;

            var results = await Global.Instance.ServiceProxy.GetRewardsInfo();

            if (results.Error != Error.None)
            {
                // On error the earlier programs, controls and error panel are left unchanged.
                await this.DisplayErrors(results.Error);
                myModel.IsWaiting = false;
                return;
            }

            stkError.IsVisible = false;

            // Both collections are cleared first, so appearing again replaces the programs instead
            // of duplicating them.
            myModel.Programs.Clear();
            RewardPrograms.Children.Clear();
            foreach (var program in results.Programs)
            {
                var programModel = new ReservationRewardProgramModel() { Balance = program.Balance, Name = program.Name };
                foreach (var transaction in program.RewardTransactions)
                    programModel.RewardTransactions.Add(new RewardTransactionModel() { Amount = transaction.Amount, Description = transaction.Description, TransactionDate = transaction.TransactionDate });
                var programControl = new Controls.ReservationRewards(programModel);
                RewardPrograms.Children.Add(programControl);
                myModel.Programs.Add(programModel);
            }

            if (myModel.Programs.Count == 0)
            {
                stkError.IsVisible = true;
                lblError.Text = "No Reward Programs";
            }

            myModel.IsWaiting = false;
        }
    }
}
