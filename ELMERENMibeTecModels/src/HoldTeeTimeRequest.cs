/*
 * Carries the tee time, course, group size and price column for a hold, and adds a date check that
 * runs wherever IValidatableObject is honoured.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class HoldTeeTimeRequest : RequestBase, IValidatableObject
    {
        /// <summary>
        /// If UTC today is day D, any time on D-1 passes and D-2 fails; the value's Kind is never
        /// converted to UTC first.
        /// </summary>
        public DateTime TeeDateTime { get; set; }
        public string TeeTimeId { get; set; }
        public int CourseId { get; set; }
        public int GroupSize { get; set; }
        public string PriceColumnId { get; set; }

        /// <summary>
        /// Accepts yesterday's UTC date and later.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // The time of day is dropped before comparing.
            if (TeeDateTime.Date < DateTime.UtcNow.Date.AddDays(-1))
                yield return new ValidationResult("Date is in the past.", new string[] { "TeeDateTime" });
        }
    }
}
