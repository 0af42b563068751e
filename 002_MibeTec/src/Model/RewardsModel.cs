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
}
