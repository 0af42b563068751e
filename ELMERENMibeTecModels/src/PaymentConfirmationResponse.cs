/*
 * Extends the balance response with the id of the resulting debit.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class PaymentConfirmationResponse : MibeTecBalanceResponse
    {
        public Int32 MibeTecDebitId { get; set; }
    }
}
