/*
 * Holds the details of a buddy to add; every string starts empty rather than null, and only
 * FirstName and EmailAddress are marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class AddBuddyInfo
    {

        [Required(ErrorMessage = "First Name Required"), RegularExpression(@".{1,60}", ErrorMessage = "First Name must be between 1 and 60 characters")]
        public string FirstName { get; set; } = "";

        /// <summary>
        /// LastName has no Required attribute, so an empty LastName passes; otherwise it may be up
        /// to 60 characters.
        /// </summary>
        [RegularExpression(@".{0,60}", ErrorMessage = "Last Name must less than 60 characters")]
        public string LastName { get; set; } = "";

        [Required(ErrorMessage = "Email Required")]
        [RegularExpression(@".{4,128}", ErrorMessage = "Email Address must be between 4 and 128 characters long")]
        public string EmailAddress { get; set; } = "";

        public string NickName { get; set; } = "";

    }
}
