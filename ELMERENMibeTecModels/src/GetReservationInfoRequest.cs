namespace ELMEREN.MibeTec.Models
{
    public class GetReservationInfoRequest : CacheableRequestBase
    {
        public int ReservationId { get; set; }

        public override object HashObject
        {
            // ReservationId joins the key so each reservation caches apart.
            get { return new { RequestType, DeviceId, CustomerID, AuthentificationToken, ReservationId }; }
        }
    }
}
