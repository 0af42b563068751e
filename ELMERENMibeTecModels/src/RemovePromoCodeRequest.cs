/*
 * Request removing one customer promo code from a reservation; both ids must be 1 or more, so
 * neither may stay 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class RemovePromoCodeRequest : RequestBase
    {
        [Range(1, Int32.MaxValue, ErrorMessage = "ReservationId Required")]
        public int ReservationId { get; set; }

        [Range(1, Int32.MaxValue, ErrorMessage = "ReservationId Required")]
        public int PromoCodeCustomerId { get; set; }
    }
}
