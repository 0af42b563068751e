/*
 * Cacheable expiring-balance request; the constructor sets Timeout to five seconds, down from five
 * minutes.
 */
using System;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetMibeTecExpiringBalanceRequest : CacheableRequestBase
    {
        public GetMibeTecExpiringBalanceRequest()
        {
            Timeout = TimeSpan.FromSeconds(5);
        }
    }
}
