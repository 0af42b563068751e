/*
 * Cacheable list of a customer's member programs, each with an id, a name, a member code and
 * number, and a start date.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public  class MemberProgramsResponse : CacheableResponseBase
    {
        public List<MemberProgramsSummary> MemberPrograms { get; set; }
        
    }

    public class MemberProgramsSummary
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public String MemberCode { get; set; }
        public String MemberNumber { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// EndDate is nullable; null means no end date is set.
        /// </summary>
        public DateTime? EndDate { get; set; }
    }


}
