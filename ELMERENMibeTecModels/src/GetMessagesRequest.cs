/*
 * Cacheable messages request with a MaxCount and a three-second Timeout.
 */
using System;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetMessagesRequest : CacheableRequestBase
    {
        public GetMessagesRequest()
        {
            Timeout = TimeSpan.FromSeconds(3);
        }

        public int MaxCount { get; set; }

        public override object HashObject
        {
            // MaxCount joins the key, so requests with MaxCount 10 and 20 cache apart.
            get { return new { RequestType, DeviceId, CustomerID, AuthentificationToken, MaxCount }; }
        }
    }
}
