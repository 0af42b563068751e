/*
 * Response listing facilities by id and name; Facilities has no initializer, so it is null until
 * set.
 */
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class AppFacilitiesResponse : ResponseBase
    {
        public List<FacilityInfo> Facilities { get; set; }
    }

    public class FacilityInfo
    {
		public int Id { get; set; }
		public string Name { get; set; }
    }
}
