/*
 * Password-change request; both the current and new passwords are required, whitespace-only values
 * fail, and each must be 4 to 128 characters across the whole value.
 */
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class UpdateCustomerPasswordRequest : RequestBase
    {
        [Required(ErrorMessage = "Current Password Required"), RegularExpression(@".{4,128}", ErrorMessage = "Current Password must be between 4 and 128 characters long")]
        public string CurrentPassword { get; set; }

        [Required(ErrorMessage = "New Password Required"), RegularExpression(@".{4,128}", ErrorMessage = "New Password must be between 4 and 128 characters long")]
        public string NewPassword { get; set; }
    }
}
