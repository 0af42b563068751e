/*
 * Request carrying one buddy's details; BuddyInfo starts as an empty AddBuddyInfo rather than
 * null.
 */
namespace ELMEREN.MibeTec.Models
{
    public class AddBuddyRequest : RequestBase
    {
        public AddBuddyInfo BuddyInfo { get; set; } = new AddBuddyInfo();
    }
}
