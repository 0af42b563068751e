/*
 * Request creating an account; all four fields are required and must match their length patterns
 * across the whole value.
 */
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class CreateAccountRequest : RequestBase
    {
        /// <summary>
        /// Required rejects null, empty and whitespace-only values; the pattern then needs 4 to 128
        /// characters, so "a@b" fails.
        /// </summary>
        [Required(ErrorMessage = "Email Required"), RegularExpression(@".{4,128}", ErrorMessage = "Email Address must be between 4 and 128 characters long")]
        public string EmailAddress { get; set; }

        [Required(ErrorMessage = "Password Required"), RegularExpression(@".{4,128}", ErrorMessage = "Password must be between 4 and 128 characters long")]
        public string Password { get; set; }

		/// <summary>
		/// Names need 1 to 60 characters; a line break inside fails, since "." does not match it.
		/// </summary>
		[Required(ErrorMessage = "First Name Required"), RegularExpression(@".{1,60}", ErrorMessage = "First Name must be between 1 and 60 characters")]
        public string FirstName { get; set; }

		[Required(ErrorMessage = "Last Name Required"), RegularExpression(@".{1,60}", ErrorMessage = "Last Name must be between 1 and 60 characters")]
        public string LastName { get; set; }
    }
}
