/*
 * Carries the details of one tee time as a response object: price, allowed group sizes,
 * adjustments, amenities and start times, plus two small classes for the list items. GetGroupSizes
 * turns the size flags and MaxGroupSize into the concrete player counts a caller can offer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELMEREN.MibeTec.Models
{
    public class TeeTimeDetailResponse : ResponseBase
    {
        public int CourseId
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }

        public DateTime TeeDateTime
        {
            get;
            set;
        }

        public string TeeTimeId
        {
            get;
            set;
        }



        public decimal EffectivePrice
        {
            get;
            set;
        }

        public string PriceColumnId
        {
            get;
            set;
        }



        public TeeTimeAllowedSizes GroupSize
        {
            get;
            set;
        }

        public TeeTimeAllowedSizes FirstTeeTimeGroupSize
        {
            get;
            set;
        }
        /// <summary>
        /// Lazily yields sizes in ascending order. Each of 1 to 4 is yielded only when its flag is
        /// set in FirstTeeTimeGroupSize, and then every count from 5 up to MaxGroupSize follows.
        /// The Group flag is never checked. Because this is an iterator, the properties are read
        /// when enumeration runs, not when the method is called.
        /// </summary>
        public IEnumerable<int> GetGroupSizes()
        {
            if (FirstTeeTimeGroupSize.HasFlag(TeeTimeAllowedSizes.One))
            {
                yield return 1;
            }

            if (FirstTeeTimeGroupSize.HasFlag(TeeTimeAllowedSizes.Two))
            {
                yield return 2;
            }

            if (FirstTeeTimeGroupSize.HasFlag(TeeTimeAllowedSizes.Three))
            {
                yield return 3;
            }

            if (FirstTeeTimeGroupSize.HasFlag(TeeTimeAllowedSizes.Four))
            {
                yield return 4;
            }
            // Example: flags One|Four with MaxGroupSize 6 yield 1, 4, 5, 6. A MaxGroupSize of 4 or
            // less adds nothing, which also keeps the count passed to Range from going negative.
            if (MaxGroupSize > 4)
            {
                foreach(var i in Enumerable.Range(5, MaxGroupSize - 4 ))
                {
                    yield return i;
                }
         
            }
        }

        

        public int? ArbitrarySize { get; set; }

        public int MaxGroupSize { get; set; }


        public List<TeeTimesAdjustmentDetail> DisplayAdjustments
        {
            get; set;
        }


        public List<string> Amenities
        {
            get;
            set;
        }

        public List<StartTime> StartTimes
        {
            get;
            set;
        }
 
    }

    public class TeeTimesAdjustmentDetail
    {
        public string Name
        {
            get;
            set;
        }
        public decimal  Amount
        {
            get;
            set;
        }
    }

    public class StartTime
    {
        public DateTime Time
        {
            get;
            set;
        }

        public int Players
        {
            get;
            set;
        }
    }

}
