/*
 * Login request; both fields are required and each must be 4 to 128 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class LoginRequest : RequestBase
    {
        /// <summary>
        /// Required rejects whitespace-only input before the pattern checks the length of the whole
        /// value.
        /// </summary>
        [Required(ErrorMessage = "Email Required")]
        [RegularExpression(@".{4,128}", ErrorMessage = "Email Address must be between 4 and 128 characters long")]
        public string EmailAddress { get; set; }

        [Required(ErrorMessage = "Password Required")]
        [RegularExpression(@".{4,128}", ErrorMessage = "Password must be between 4 and 128 characters long")]
        public string Password { get; set; }
    }
}
