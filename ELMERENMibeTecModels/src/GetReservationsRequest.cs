/*
 * Cacheable reservations request keyed by the base HashObject, with a five-minute Timeout.
 */
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetReservationsRequest : CacheableRequestBase
    {
    }
}
