/*
 * Cacheable gift-incentive request for an Amount.
 */
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetGiftIncentiveRequest : CacheableRequestBase
    {
        public decimal Amount { get; set; }

        public override object HashObject
        {
            // Amount joins the key, so amounts of 10 and 25 give separate entries.
            get { return new { RequestType, DeviceId, CustomerID, AuthentificationToken, Amount }; }
        }
    }
}
