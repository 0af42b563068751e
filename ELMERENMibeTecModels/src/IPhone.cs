/*
 * Contract for placing a call to a given phone number.
 */
namespace ELMEREN.MibeTec.Models
{
    public interface IPhone
    {
        void CallPhone(string PhoneNumber);
    }
}
