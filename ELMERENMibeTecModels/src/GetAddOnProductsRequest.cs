/*
 * Request for the add-on products available to one reservation.
 */
namespace ELMEREN.MibeTec.Models
{
    public class GetAddOnProductsRequest : RequestBase
    {
        public int ReservationId { get; set; }
    }
}
