using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class CheckoutRequest : RequestBase
    {
        /// <summary>
        /// Zero fails validation.
        /// </summary>
        [Range(1, Int32.MaxValue, ErrorMessage = "ReservationId Required")]
        public int ReservationId { get; set; }

        /// <summary>
        /// True pays the amount due online from the MibeTec balance, false from the card on file.
        /// </summary>
        public bool UsingMibeTec { get; set; }
    }
}
