/*
 * Holds an observable list of reservation summaries, each a plain record of tee time, player count
 * and total amount.
 */
using System;
using System.Collections.ObjectModel;

namespace MibeTec.Model
{
    public class ReservationsModel : ModelBase
    {
        public ObservableCollection<ReservationSummaryModel> Reservations { get; set; } = new ObservableCollection<ReservationSummaryModel>();
        
    }

    public class ReservationSummaryModel
    {
        public int Id { get; set; }
        public DateTime TeeTimeTeeDateTime { get; set; }
        public int NumberOfPlayers { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
