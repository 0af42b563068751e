/*
 * Request removing a customer promo code from a reload order; both ids must be set above 0 to
 * validate.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class RemoveReloadPromoRequest : RequestBase
    {
        [Range(1, Int32.MaxValue, ErrorMessage = "OrderId Required")]
        public int OrderId { get; set; }
        [Range(1, Int32.MaxValue, ErrorMessage = "PromoCodeCustomerId Required")]
        public int PromoCodeCustomerId { get; set; }
    }
}
