/*
 * Cacheable response wrapping the list of tee times from a search.
 */
using System.Collections.Generic;


namespace ELMEREN.MibeTec.Models
{
    public class TeeTimesResponse : CacheableResponseBase
    {

        public List<SearchTeeTime> TeeTimes
        {
            get;
            set;
        }
    }
}
