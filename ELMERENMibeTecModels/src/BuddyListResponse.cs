/*
 * Returns a cacheable list of buddies, each with name, email address, nickname, last used date and
 * total use count.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class BuddyListResponse : CacheableResponseBase
    {
        /// <summary>
        /// Starts as an empty list, so a new response can be filled or enumerated without a null
        /// check.
        /// </summary>
        public List<BuddyInfo> Buddies { get; set; } = new List<BuddyInfo>();
    }

    public class BuddyInfo
    {
        public Int32 Id { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }
        public String EmailAddress { get; set; }
        public DateTime LastUsedDate { get; set; }
        public Int32 TotalUsedCount { get; set; }
        
        public String NickName { get; set; }
    }
}
