/*
 * Base for all responses: each carries an Error, and cacheable ones add an expiry kept out of JSON
 * and a flag for cached results.
 */
using Newtonsoft.Json;
using System;

namespace ELMEREN.MibeTec.Models
{
    public class CacheableResponseBase : ResponseBase
    {
        /// <summary>
        /// JsonIgnore keeps this out of serialized output; it defaults to DateTime.MaxValue.
        /// </summary>
        [JsonIgnore]
        public DateTime ExpirationDate { get; set; } = DateTime.MaxValue;
        public bool FromCache { get; set; }
    }

    public class ResponseBase
    {
        /// <summary>
        /// Each response gets its own clone of Error.None, so adding validation messages never
        /// alters the shared static's list.
        /// </summary>
        private Error _error = ELMEREN.MibeTec.Models.Error.None.Clone();

        public Error Error { 
            get 
            {
                return _error; 
            }
            set 
            {
                _error = value; 
            }
        }
    }
}
