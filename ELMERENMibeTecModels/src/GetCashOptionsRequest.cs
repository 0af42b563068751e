/*
 * Cacheable cash-options request whose constructor raises Timeout from five to twenty minutes.
 */
using System;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetCashOptionsRequest : CacheableRequestBase
    {
        public GetCashOptionsRequest()
        {
            Timeout = TimeSpan.FromMinutes(20);
        }
    }
}
