/*
 * A stack bound to one reward program model, whose list is sized from its transaction count.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MibeTec.Model;

namespace MibeTec.Controls
{
	public partial class ReservationRewards : StackLayout
	{
        private ReservationRewardProgramModel myModel;
		public ReservationRewards (ReservationRewardProgramModel rewardProgram)
		{
			InitializeComponent ();        
            myModel = rewardProgram;
            this.BindingContext = myModel;
            // Three transactions give a height of 210; with no transactions the list gets zero
            // height.
            this.ListView.HeightRequest = rewardProgram.RewardTransactions.Count * 70; // rowheight
		}
	}
}
