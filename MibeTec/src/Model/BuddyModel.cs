/*
 * Holds one buddy's id, names and email address as bindable properties. Each setter stores the
 * value and raises PropertyChanged with the property's name only when the value differs. A binding
 * that writes back an unchanged value therefore sends no notice.
 */
namespace MibeTec.Model
{
    /// <summary>
    /// One buddy, as listed by SelectBuddy and entered on AddBuddy.
    /// </summary>
    public class BuddyModel : ModelBase
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set
            {
                // Integer comparison, so setting the same id again raises nothing.
                if (_ID != value)
                {
                    _ID = value;
                    // The name passed must match the property exactly, or bindings to ID never
                    // refresh.
                    OnPropertyChanged("ID");
                }
            }
        }

        private string _FirstName;
        public string FirstName
        {
            get { return _FirstName; }
            set
            {
                // Strings compare by content: setting "Ann" over "Ann" raises nothing, but an
                // empty string over null counts as a change.
                if (_FirstName != value)
                {
                    _FirstName = value;
                    OnPropertyChanged("FirstName");
                }
            }
        }

        private string _LastName;
        public string LastName
        {
            get { return _LastName; }
            set
            {
                if (_LastName != value)
                {
                    _LastName = value;
                    OnPropertyChanged("LastName");
                }
            }
        }

        private string _NickName;
        public string NickName
        {
            get { return _NickName; }
            set
            {
                if (_NickName != value)
                {
                    _NickName = value;
                    OnPropertyChanged("NickName");
                }
            }
        }

        private string _EmailAddress;
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set
            {
                if (_EmailAddress != value)
                {
                    _EmailAddress = value;
                    OnPropertyChanged("EmailAddress");
                }
            }
        }
    }
}
