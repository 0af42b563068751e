/*
 * Request for one tee time's detail on a course; it is not cacheable, and its own check rejects
 * old dates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class GetTeeTimeDetailRequest : RequestBase, IValidatableObject
    {
        public DateTime TeeDate { get; set; }
        public string TeeTimeId { get; set; }
        public int CourseId { get; set; }
        public int? GroupSize { get; set; }
        public string PriceColumnId { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Yesterday in UTC still passes: when today is the 10th, a TeeDate on the 9th passes
            // and one on the 8th fails.
            if (TeeDate.Date < DateTime.UtcNow.Date.AddDays(-1))
                yield return new ValidationResult("Date is in the past.", new string[] { "TeeDate" });
        }
    }
}
