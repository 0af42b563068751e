/*
 * Request attaching a reward promo code by id to a reservation; both ids must be set above 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class AddRewardPromoCodeRequest : RequestBase
    {
        [Range(1, Int32.MaxValue, ErrorMessage = "ReservationId Required")]
        public int ReservationId { get; set; }

        [Range(1, Int32.MaxValue, ErrorMessage = "PromoCodeId Required")]
        public int PromoCodeId { get; set; }
    }
}
