/*
 * Abstracts sending a subject and body by email or SMS.
 */
namespace ELMEREN.MibeTec.Models
{
    public interface IMessages
    {
        void SendEmail(string Subject, string Body);
        void SendSMS(string Subject, string Body);
    }
}
