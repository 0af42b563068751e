/*
 * Request releasing a hold on a reservation; an unset ReservationId of 0 fails validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class ReleaseHoldRequest : RequestBase
    {
        [Range(1, Int32.MaxValue, ErrorMessage = "ReservationId Required")]
        public int ReservationId { get; set; }
    }
}
