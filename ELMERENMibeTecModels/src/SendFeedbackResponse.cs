/*
 * Adds no fields; the inherited Error alone reports the result.
 */
namespace ELMEREN.MibeTec.Models
{
    public class SendFeedbackResponse : ResponseBase
    {
    }
}
