/*
 * Cacheable purchases request; MaxCount joins its key, and Timeout keeps the five-minute default.
 */
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetPurchasesRequest : CacheableRequestBase
    {
        public int MaxCount { get; set; }

        public override object HashObject
        {
            get { return new { RequestType, DeviceId, CustomerID, AuthentificationToken, MaxCount }; }
        }
    }
}
