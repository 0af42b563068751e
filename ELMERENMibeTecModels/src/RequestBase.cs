/*
 * Base for the requests, carrying the caller's device, token and customer identity.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class RequestBase
    {
        [Required]
        [RegularExpression(@".{5,100}", ErrorMessage = "DeviceId must be between 5 and 100 characters long")]
        public string DeviceId { get; set; }

        /// <summary>
        /// A null or empty token passes; otherwise the token must be 5 to 1024 characters.
        /// </summary>
        [RegularExpression(@"^$|.{5,1024}", ErrorMessage = "AuthToken must be between 5 and 256 characters long")]
        public string AuthentificationToken { get; set; }

        /// <summary>
        /// CustomerID starts as Guid.Empty when it is not set.
        /// </summary>
        public Guid CustomerID { get; set; } = Guid.Empty;
    }
}
