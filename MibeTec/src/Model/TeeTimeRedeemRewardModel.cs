/*
 * Lists every promotion of every reward program in a pending reservation as one flat list of
 * redeem options. Programs keep their response order, and promotions keep their order within each
 * program. UpdateModel rebuilds RewardPromos from scratch on each call.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;

namespace MibeTec.Model
{
    public class TeeTimeRedeemRewardModel : ModelBase
    {
        public void UpdateModel(PendingReservationResponse resvResponse)
		{
			RewardPromos.Clear();

            // Each option is judged against its own program's balance. A balance of 80 with a cost
            // of 100 disables and greys the option, while 100 against 100 leaves it enabled and
            // white.
            var rewardOptions = from rpr in resvResponse.RewardPrograms
                               from rp in rpr.Promotions
                                 select new TeeTimeRewardOptionModel { Code = rp.Code, Description = rp.Description, Id = rp.Id, Name = rp.Name, Cost = rp.Cost, IsDisabled = rpr.Balance < rp.Cost, TextColor = (rpr.Balance < rp.Cost) ? "#FF999999" : "White" };

            foreach (var x in rewardOptions.ToList())
			{
			    RewardPromos.Add(x);
			}
		}

		public ObservableCollection<TeeTimeRewardOptionModel> RewardPromos { get; set; } = new ObservableCollection<TeeTimeRewardOptionModel>();
	}

    /// <summary>
    /// A reward promotion to redeem for its cost in points. IsDisabled when the program's balance
    /// is short; TextColor then greys it out.
    /// </summary>
    public class TeeTimeRewardOptionModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Cost { get; set; }
        public bool IsDisabled { get; set; }
        public string TextColor { get; set; }
    }
}
