/*
 * After a reload, returns the customer's updated balances plus the inherited error.
 */
namespace ELMEREN.MibeTec.Models
{
    public class ReloadConfirmationResponse :  ResponseBase
    {
        public MibeTecBalances Balances { get; set; }
    }
}
