/*
 * Cacheable list of purchases, each with an amount, a tip, a date, the collector's name and notes;
 * the list and Notes start empty, not null.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class PurchaseInfoResponse : CacheableResponseBase
    {
        public List<PurchaseDetail> Purchases { get; set; } = new List<PurchaseDetail>();
    }

    public class PurchaseDetail
    {
        public Int32 Id { get; set; }
        public decimal Amount { get; set; }
        public decimal TipAmount { get; set; }
        public DateTime TransactionDate { get; set; }
        public String CollectedBy { get; set; }
        public String Notes { get; set; } = "";
    }
}
