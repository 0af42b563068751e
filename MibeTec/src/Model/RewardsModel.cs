using System.Collections.ObjectModel;

namespace MibeTec.Model
{
    /// <summary>
    /// List of reward programs for display; it has no update logic of its own.
    /// </summary>
    public class RewardsModel: ModelBase
    {
        public ObservableCollection<ReservationRewardProgramModel> Programs { get; set; } = new ObservableCollection<ReservationRewardProgramModel>();
    }

    /// <summary>
    /// One reward program: its points balance and its transactions.
    /// </summary>
    public class ReservationRewardProgramModel
    {
        public string Name { get; set; }
        public int Balance { get; set; }
        public ObservableCollection<RewardTransactionModel> RewardTransactions { get; set; } = new ObservableCollection<RewardTransactionModel>();
    }

    /// <summary>
    /// One reward transaction. Points earned are positive and points redeemed negative, which
    /// TranType names.
    /// </summary>
    public class RewardTransactionModel
    {
        public int Amount { get; set; }
        public string Description { get; set; }
        public System.DateTime TransactionDate { get; set; }

        public string TranType
        {
            get { return Amount < 0 ? "Redeemed" : "Earned"; }
        }
    }
}
