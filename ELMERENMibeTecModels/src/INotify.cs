/*
 * One-method contract whose implementers register the app for notifications.
 */
namespace ELMEREN.MibeTec.Models
{
    public interface INotify
    {
        void RegisterForNotify();
    }
}
