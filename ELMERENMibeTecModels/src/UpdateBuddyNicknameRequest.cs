/*
 * Request setting the nickname of the buddy with the given Id.
 */
namespace ELMEREN.MibeTec.Models
{
    public class UpdateBuddyNicknameRequest : RequestBase
    {
        public int Id { get; set; }

        public string NickName { get; set; }
    }
}
