/*
 * Holds the buddy list shown for selection; UpdateBuddies empties it and refills it from server
 * buddy records, copying each record's Id into ID.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ELMEREN.MibeTec.Models;

namespace MibeTec.Model
{
    public class SelectBuddyModel : ModelBase
    {
        public ObservableCollection<BuddyModel> Buddies { get; set; } = new ObservableCollection<BuddyModel>();

        public void UpdateBuddies(IEnumerable<BuddyInfo> buddies)
        {
            Buddies.Clear();
            foreach (var b in buddies)
            {
                Buddies.Add(new BuddyModel { EmailAddress = b.EmailAddress, FirstName = b.FirstName, ID = b.Id, LastName = b.LastName, NickName = b.NickName });
            }
            // Raised for the whole Buddies property after refilling, on top of the collection's
            // own add and clear notifications.
            OnPropertyChanged("Buddies");
        }
    }
}
