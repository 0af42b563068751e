/*
 * Base for cacheable requests; JsonIgnore keeps RequestType, HashObject and Timeout out of the
 * JSON, and Timeout defaults to five minutes.
 */
using System;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class CacheableRequestBase : RequestBase
    {
        [JsonIgnore]
        protected virtual string RequestType
        {
            get { return GetType().Name; }
        }

        [JsonIgnore]
        public virtual object HashObject
        {
            // Anonymous types compare by value, so requests of the same type with equal fields
            // give equal keys.
            get { return new {RequestType, DeviceId, CustomerID, AuthentificationToken }; }
        }

        [JsonIgnore]
        public virtual TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(5);
    }
}
