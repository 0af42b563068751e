/*
 * Cacheable list of reservation summaries, each with an id, a tee date-time, a player count and a
 * total; the list is null unless set.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class ReservationResponse : CacheableResponseBase
    {
        public List<ReservationSummary> Reservations { get; set; }
        
    }

    public class ReservationSummary
    {
        public Int32 Id { get; set; }
        public DateTime TeeTimeTeeDateTime { get; set; }
        public Int32 NumberOfPlayers { get; set; }
        public Decimal TotalAmount { get; set; }
        
    }
}
