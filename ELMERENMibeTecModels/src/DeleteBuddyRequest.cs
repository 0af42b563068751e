/*
 * Request deleting the buddy with the given Id; Id has no range check.
 */
namespace ELMEREN.MibeTec.Models
{
    public class DeleteBuddyRequest :RequestBase
    {
        public int Id { get; set; }
    }
}
