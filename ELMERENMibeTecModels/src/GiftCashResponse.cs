/*
 * Gift-cash confirmation returns a transfer id, the updated balances and an incentive amount; a
 * separate cacheable response carries only the gift incentive amount.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class GiftCashConfirmationResponse : ResponseBase
    {
        public Int32 GolfTransferId { get; set; }
        public MibeTecBalances Balances { get; set; }
        public decimal IncentiveAmount { get; set; }
    }

    public class MibeTecGiftIncentiveResponse : CacheableResponseBase
    {
        public decimal Amount { get; set; }
    }
}
