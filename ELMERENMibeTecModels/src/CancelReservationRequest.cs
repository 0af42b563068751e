/*
 * Request cancelling one reservation, with optional notes; ReservationId must be 1 or more.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class CancelReservationRequest : RequestBase
    {
        [Range(1, Int32.MaxValue, ErrorMessage = "ReservationId Required")]
        public int ReservationId { get; set; }
        public string Notes { get; set; }
    }
}
