/*
 * Request applying a promo code to a reload order.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class AddReloadPromoRequest : RequestBase
    {
        /// <summary>
        /// An unset OrderId stays 0 and fails this 1-or-more range check.
        /// </summary>
        [Range(1, Int32.MaxValue, ErrorMessage = "OrderId Required")]
        public int OrderId { get; set; }

        [Required(AllowEmptyStrings = false), RegularExpression(@".+", ErrorMessage = "Promo Code Required")]
        public string PromoCode { get; set; }
    }
}
