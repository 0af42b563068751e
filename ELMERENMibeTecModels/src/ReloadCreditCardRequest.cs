/*
 * Request reloading a ReloadAmount from a card payment source, with nullable coordinates.
 */
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class ReloadCreditCardRequest : RequestBase
    {
        public ReloadAmount Amount { get; set; }
        public PaymentSourceCreditCard CreditCardPaymentSource { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
    }
}
