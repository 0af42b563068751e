/*
 * Payment sources; an unset value defaults to CreditCard, being zero.
 */
namespace ELMEREN.MibeTec.Models
{
    public enum SourceType
    {
        CreditCard = 0,
        PayPal = 1,
        ApplePay = 2 
    }
}
