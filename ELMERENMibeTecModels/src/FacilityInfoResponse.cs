/*
 * Describes one facility and its courses as a response that can be cached locally. Through
 * CacheableResponseBase and ResponseBase it also carries ExpirationDate, FromCache and its own
 * clone of the no-error Error.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class FacilityInfoResponse : CacheableResponseBase
    {
        public Int32 FacilityId { get; set; }
        public String Name { get; set; }
        public Decimal Latitude { get; set; }
        public Decimal Longitude { get; set; }
        public String PhoneNumber { get; set; }
        public Address Address { get; set; }
        public Int32 AssetsVersion { get; set; }
        public Boolean MibeTecEnabled { get; set; }
        public Boolean MibeTecEnabledForReservation { get; set; }
        public Boolean HasRewardsProgram { get; set; }
        /// <summary>
        /// This property has no initializer, so Courses stays null until it is set, unlike the
        /// ValidationErrors list that Error always creates.
        /// </summary>
        public List<Course> Courses { get; set; }
        /// <summary>
        /// Turns spaces into '+', e.g. "Pine Hill" becomes "Pine+Hill". Throws if Name is null.
        /// </summary>
        public String FacilitySearchName
        { get 
            {
                return Name.Replace(" ","+");
            }
        }

    }

    /// <summary>
    /// Course holds only plain values: Slope and Rating are decimal, while Par and Yards are whole
    /// numbers.
    /// </summary>
    public class Course
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public Int32 MaxReservationsPerGroup { get; set; }
        public Int32 Par { get; set; }
        public Int32 Yards { get; set; }
        public Decimal Slope { get; set; }
        public Decimal Rating { get; set; }
    }
}
