/*
 * Payment request with an amount, tip and notes; Latitude and Longitude are nullable and may stay
 * unset.
 */
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class PaymentRequest : RequestBase
    {
        public decimal Amount { get; set; }
        public decimal TipAmount { get; set; }
        public string Notes { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
    }
}
