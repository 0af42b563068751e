namespace ELMEREN.MibeTec.Models
{
    /// <summary>
    /// ReservationId is not in the base HashObject, so reservations for different ids share one
    /// cache key.
    /// </summary>
    public class GetReservationInfoRequest : CacheableRequestBase
    {
        public int ReservationId { get; set; }
    }
}
