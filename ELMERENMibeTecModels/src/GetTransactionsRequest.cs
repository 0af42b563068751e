/*
 * Cacheable transactions request with a ten-second Timeout.
 */
using System;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetTransactionsRequest : CacheableRequestBase
    {
        public GetTransactionsRequest()
        {
            Timeout = TimeSpan.FromSeconds(10);
        }

        public int MaxCount { get; set; }

        public override object HashObject
        {
            // MaxCount joins the key, so requests with different counts cache apart.
            get { return new { RequestType, DeviceId, CustomerID, AuthentificationToken, MaxCount }; }
        }
    }
}
