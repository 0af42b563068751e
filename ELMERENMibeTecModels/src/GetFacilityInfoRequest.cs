/*
 * Cacheable facility-info request; its constructor sets Timeout to twenty minutes.
 */
using System;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetFacilityInfoRequest : CacheableRequestBase
    {
        public GetFacilityInfoRequest()
        {
            Timeout = TimeSpan.FromMinutes(20);
        }
    }
}
