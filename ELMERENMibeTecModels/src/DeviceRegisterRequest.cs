/*
 * Request registering a device's push token and details; each field may be left empty or null.
 */
using System.ComponentModel.DataAnnotations;

namespace ELMEREN.MibeTec.Models
{
    public class DeviceRegisterRequest : RequestBase
    {
        /// <summary>
        /// Otherwise the whole token must be 5 to 1024 characters, so a 4-character token fails.
        /// </summary>
        [RegularExpression("^$|.{5,1024}", ErrorMessage = "Push message token must be between 5 and 1024 characters long")]
        public string PushMessageToken { get; set; }

        [RegularExpression("^$|.{2,39}", ErrorMessage = "Manufacturer must be between 2 and 30 characters long")]
        public string Manufacturer { get; set; }

        [RegularExpression("^$|.{2,39}", ErrorMessage = "Model must be between 2 and 30 characters long")]
        public string Model { get; set; }

        [RegularExpression("^$|.{1,39}", ErrorMessage = "OS Version must be between 1 and 30 characters long")]
        public string OSVersion { get; set; }
    }
}
