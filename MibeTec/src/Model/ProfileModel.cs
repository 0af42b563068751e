/*
 * Holds a customer profile for editing: names, contact details, birthday parts, the current card
 * and a flag. Each setter raises a notice only on a real change. FirstName and LastName also
 * announce the derived FullName. SetValues fills the model from a customer record and Clear blanks
 * the text fields. Both go through the setters, so bound views update without any extra calls.
 */
namespace MibeTec.Model
{
    public class ProfileModel : ModelBase
    {
		string _firstName = "";
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    OnPropertyChanged("FirstName");
                    // FullName has no field of its own, so it is announced here; otherwise a view
                    // showing it would keep the old name.
                    OnPropertyChanged("FullName");
                }
            }
        }

		string _lastName = "";
		public string LastName
		{
			get { return _lastName; }
			set
			{
				if (_lastName != value)
				{
					_lastName = value;
					OnPropertyChanged("LastName");
					// Same reason as for FirstName: FullName reads this value.
					OnPropertyChanged("FullName");
				}
			}
		}

        public string FullName
        {
            // The two parts are joined with one space and are never trimmed. First name "Ann" with
            // an empty last name gives "Ann ", and two empty names give " ".
            get { return FirstName + " " + LastName; }
            // The empty setter lets a two-way binding write to FullName without effect; change the
            // parts instead.
            set { }
        }

        string _emailAddress = "";
        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                if (_emailAddress != value)
                {
                    _emailAddress = value;
                    OnPropertyChanged("EmailAddress");
                }
            }
        }

		string _postalCode = "";
		public string PostalCode
		{
			get { return _postalCode; }
			set
			{
				if (_postalCode != value)
				{
					_postalCode = value;
					OnPropertyChanged("PostalCode");
				}
			}
		}

		/// <summary>
		/// The birthday parts are nullable so that an unknown part is null rather than zero, which
		/// lets a picker show no selection.
		/// </summary>
		int? _BirthdayMonth;
        public int? BirthdayMonth
        {
            get { return _BirthdayMonth; }
            set
            {
                if (_BirthdayMonth != value)
                {
                    _BirthdayMonth = value;
                    OnPropertyChanged("BirthdayMonth");
                }
            }
        }

        int? _BirthdayDay;
        public int? BirthdayDay
        {
            get { return _BirthdayDay; }
            set
            {
                if (_BirthdayDay != value)
                {
                    _BirthdayDay = value;
                    OnPropertyChanged("BirthdayDay");
                }
            }
        }

        int? _BirthdayYear;
        public int? BirthdayYear
        {
            get { return _BirthdayYear; }
            set
            {
                if (_BirthdayYear != value)
                {
                    _BirthdayYear = value;
                    OnPropertyChanged("BirthdayYear");
                }
            }
        }

		string _Phone = "";
        public string Phone
        {
            get { return _Phone; }
            set
            {
                if (_Phone != value)
                {
                    _Phone = value;
                    OnPropertyChanged("Phone");
                }
            }
        }

		/// <summary>
		/// Unlike the other strings here, CurrentCard starts as null until Clear or SetValues sets
		/// it to "".
		/// </summary>
		string _CurrentCard;
		public string CurrentCard
		{
			get { return _CurrentCard; }
			set
			{
				if (_CurrentCard != value)
				{
					_CurrentCard = value;
					OnPropertyChanged("CurrentCard");
				}
			}
		}

		bool _HasMibeTec;
		public bool HasMibeTec
		{
			get { return _HasMibeTec; }
			set
			{
				if (_HasMibeTec != value)
				{
					_HasMibeTec = value;
					OnPropertyChanged("HasMibeTec");
				}
			}
		}

		/// <summary>
		/// Resets the text fields to empty strings. The birthday parts and HasMibeTec keep their
		/// values.
		/// </summary>
		public void Clear()
        {
            // Each assignment runs the setter's equality check, so only fields that were not
            // already empty raise notices; a null CurrentCard does raise one.
            FirstName = "";
            LastName = "";
            EmailAddress = "";
            PostalCode = "";
			CurrentCard = "";
            Phone = "";
        }

        /// <summary>
        /// Null strings from the record become empty strings, and a birthday part of zero becomes
        /// null. It always clears the current card; HasMibeTec stays as the page set it.
        /// </summary>
        public void SetValues(ELMEREN.MibeTec.Models.CustomerInfo ci)
        {
			// The setters compare before storing, so calling this again with an identical record
			// raises no notices.
			FirstName = ci.FirstName ?? "";
            LastName = ci.LastName ?? "";
            EmailAddress = ci.EmailAddress ?? "";
            PostalCode = ci.PostalCode ?? "";
            BirthdayMonth = ci.Birthday.Month != 0 ? ci.Birthday.Month : (int?)null;
            BirthdayDay = ci.Birthday.Day != 0 ? ci.Birthday.Day : (int?)null;
            BirthdayYear = ci.Birthday.Year != 0 ? ci.Birthday.Year : (int?)null;
            CurrentCard = "";
            Phone = ci.Phone ?? "";
        }
	}
}
