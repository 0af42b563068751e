/*
 * Cacheable balance request; its constructor sets Timeout to five seconds.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class GetMibeTecBalanceRequest : CacheableRequestBase
    {
        public GetMibeTecBalanceRequest()
        {
            Timeout = TimeSpan.FromSeconds(5);
        }
    }
}
