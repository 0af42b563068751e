/*
 * Request giving a gift Amount and Message to the buddy BuddyId.
 */
namespace ELMEREN.MibeTec.Models
{
    public class GiveGiftRequest : RequestBase
    {
        public decimal Amount { get; set; }
        public int BuddyId { get; set; }
        public string Message { get; set; }
    }
}
