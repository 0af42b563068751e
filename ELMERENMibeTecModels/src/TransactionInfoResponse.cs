/*
 * Cacheable list of account transactions, each with an amount, a tip, a date, a text type and
 * description, a gift buddy and message, a collector and notes. The list, Description and Notes
 * start empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class TransactionInfoResponse : CacheableResponseBase
    {
        public List<TransactionDetail> Transactions { get; set; } = new List<TransactionDetail>();
    }

    public class TransactionDetail
    {
        public decimal Amount { get; set; }
        public decimal TipAmount { get; set; }
        public DateTime TransactionDate { get; set; }
        public String Type { get; set; }
        public String Description { get; set; } = "";
        public String GiftBuddy { get; set; }
        public string GiftMessage { get; set; }
        public String CollectedBy { get; set; }
        public String Notes { get; set; } = "";
    }
}
