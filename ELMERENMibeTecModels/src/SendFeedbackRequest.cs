/*
 * Request sending free-text feedback; Feedback has no length or required check.
 */
namespace ELMEREN.MibeTec.Models
{
    public class SendFeedbackRequest : RequestBase
    {
        public string Feedback { get; set; }
    }
}
