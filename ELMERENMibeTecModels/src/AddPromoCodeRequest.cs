/*
 * Request applying a promo code to a reservation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class AddPromoCodeRequest : RequestBase
    {
        /// <summary>
        /// The default ReservationId of 0 fails this range, so a caller must set it to 1 or more.
        /// </summary>
        [Range(1, Int32.MaxValue, ErrorMessage = "ReservationId Required")]
        public int ReservationId { get; set; }

        [Required(AllowEmptyStrings = false)]
        [RegularExpression(@".+", ErrorMessage = "Promo Code Required")]
        public string PromoCode { get; set; }
    }
}
