/*
 * Cacheable tee-times request for one date, with a thirty-second Timeout and the same past-date
 * check as the detail request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetTeeTimesRequest : CacheableRequestBase, IValidatableObject
    {
        public GetTeeTimesRequest()
        {
            Timeout = TimeSpan.FromSeconds(30);
        }

        public DateTime TeeDate { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Only the date part counts; an unset TeeDate holds the default DateTime, which is
            // long past, so it fails.
            if (TeeDate.Date < DateTime.UtcNow.Date.AddDays(-1))
                yield return new ValidationResult("Date is in the past.", new string[] { "TeeDate" });
        }

        public override object HashObject
        {
            // TeeDate joins the key, so each date caches apart.
            get { return new { RequestType, DeviceId, CustomerID, AuthentificationToken, TeeDate }; }
        }
    }
}
