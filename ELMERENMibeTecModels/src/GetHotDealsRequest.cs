/*
 * Cacheable hot-deals request; its constructor shortens Timeout to thirty seconds.
 */
using System;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetHotDealsRequest : CacheableRequestBase
    {
        public GetHotDealsRequest()
        {
            Timeout = TimeSpan.FromSeconds(30);
        }
    }
}
