/*
 * Cacheable weather request; its constructor sets Timeout to two hours.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class GetWeatherRequest : CacheableRequestBase
    {
        public GetWeatherRequest()
        {
            Timeout = TimeSpan.FromHours(2);
        }
    }
}
