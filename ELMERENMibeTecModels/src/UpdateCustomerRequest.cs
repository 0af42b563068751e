/*
 * Request sending an updated CustomerInfo; Customer is null until set.
 */
namespace ELMEREN.MibeTec.Models
{
    public class UpdateCustomerRequest : RequestBase
    {
        public CustomerInfo Customer { get; set; }
    }
}
