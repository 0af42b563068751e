/*
 * Cacheable request for reload payment options, with the base key and timeout.
 */
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetReloadPaymentOptionsRequest : CacheableRequestBase
    {
    }
}
