/*
 * Cacheable list of balance entries, each an amount with the date it expires; the list is null
 * unless set.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public  class MibeTecExpringBalancesResponse : CacheableResponseBase
    {
        public List<MibeTecExpiringBalanceReponse> Balances { get; set; }
    }

    public class MibeTecExpiringBalanceReponse
    {
        public DateTime ExpirationDate { get; set; }
        public decimal Balance { get; set; }
    }


}
