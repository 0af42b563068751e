/*
 * Cacheable list of reward programs, each with a name, a whole-number balance and its
 * transactions, reusing RewardTransaction from the checkout models.
 */
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class RewardsInfoResponse : CacheableResponseBase
    {
        public List<RewardsInfoProgram> Programs { get; set; }
    }

    public class RewardsInfoProgram
    {
        public string Name { get; set; }
        public int Balance { get; set; }
        public List<RewardTransaction> RewardTransactions { get; set; }
    }
}
