/*
 * Request paying for a reload order with a card; Latitude and Longitude are nullable and may be
 * left unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class CheckoutReloadRequest : RequestBase
    {
        [Range(1, Int32.MaxValue, ErrorMessage = "OrderId Required")]
        public int OrderId { get; set; }
        public PaymentSourceCreditCard CreditCardPaymentSource { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
    }
}
