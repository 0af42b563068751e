/*
 * A cacheable customer status plus a breakdown of total, expiring, loaded and available-to-gift
 * balances; PaymentConfirmationResponse extends it with a debit id.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class MibeTecBalanceResponse :  CacheableResponseBase
    {
        public MibeTecBalanceCustomerStatus Status { get; set; }
        public MibeTecBalances Balances { get; set; }
    }

    public class MibeTecBalances
    {
        public decimal TotalBalance { get; set; }
        public decimal ExpiringBalance { get; set; }
        public decimal LoadedBalance { get; set; }
        public Decimal AvailableToGiftBalance { get; set; }
    }
}
