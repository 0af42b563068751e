/*
 * Request building a reload order for the given reload amount.
 */
namespace ELMEREN.MibeTec.Models
{
    public class BuildReloadOrderRequest : RequestBase
    {
        public ReloadAmount Amount { get; set; }
    }
}
