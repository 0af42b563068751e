/*
 * Cacheable request for facility assets.
 */
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetFacilityAssetsRequest : CacheableRequestBase
    {
        public int CurrentAssetsVersion { get; set; }

        public override object HashObject
        {
            // CurrentAssetsVersion joins the key, so requests for versions 3 and 4 cache apart.
            get { return new { RequestType, DeviceId, CustomerID, AuthentificationToken, CurrentAssetsVersion }; }
        }
    }
}
