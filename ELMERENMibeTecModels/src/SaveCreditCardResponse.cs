/*
 * Returns the saved card as a PaymentSource, typed by its base class.
 */
namespace ELMEREN.MibeTec.Models
{
    public class SaveCreditCardResponse : ResponseBase
    {
        public PaymentSource CreditCardInfo { get; set; }
    }
}
