/*
 * Cacheable list of tee times, in the same shape that search results use.
 */
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class HotDealsResponse : CacheableResponseBase
    {
        public List<SearchTeeTime> TeeTimes { get; set; }
    }
}
