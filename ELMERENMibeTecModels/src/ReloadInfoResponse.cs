/*
 * Cacheable reload offer: a description, an initial bonus and whether it expires, and the reload
 * amounts, which start as an empty list.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class ReloadInfoResponse : CacheableResponseBase
    {
        public String Description { get; set; }
        public Decimal InitialBonusAmount { get; set; }
        public Boolean InitialBonusExpires { get; set;}
        public List<ReloadAmount> ReloadAmounts { get; set; } = new List<ReloadAmount>();
        
    }

    public class ReloadAmount
    {
        /// <summary>
        /// Each option pairs a Price with an Amount, an expiry flag and a product id.
        /// </summary>
        public Decimal Price { get; set; }
        public Decimal Amount { get; set; }
        public Boolean Expires { get; set; }
        public Int32 ProductId { get; set; }
    }
}
