/*
 * Cacheable list of collector entries, each an id and a name; the list starts empty.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class CollectedByListResponse :CacheableResponseBase
    {
        public List<CollectedByInfo> CollectedBys { get; set; } = new List<CollectedByInfo>();
    }

    public class CollectedByInfo
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
    }
}
