/*
 * Password-reset request for an email address that must be present and 4 to 128 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class ResetCustomerPasswordRequest : RequestBase
    {
        [Required(ErrorMessage = "Email Required"), RegularExpression(@".{4,128}", ErrorMessage = "Email Address must be between 4 and 128 characters long")]
        public string EmailAddress { get; set; }
    }
}
