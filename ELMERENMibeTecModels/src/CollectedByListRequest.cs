/*
 * Cacheable request with no fields of its own; its constructor does nothing.
 */
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class CollectedByListRequest : CacheableRequestBase
    {
        public CollectedByListRequest()
        {
        }
    }
}
