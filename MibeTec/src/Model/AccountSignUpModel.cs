/*
 * Holds the four fields of a sign-up form. Each setter stores the value and raises a change notice
 * named after its property only when the value differs, so assigning the same text again raises
 * nothing.
 */
namespace MibeTec.Model
{
	public class AccountSignUpModel : ModelBase
	{
		/// <summary>
		/// Every field starts as an empty string rather than null, so bound text boxes and string
		/// comparisons see "" before the user types anything.
		/// </summary>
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
				}
			}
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
		
		string _password = "";
		public string Password
		{
			get { return _password; }
			set
			{
				if (_password != value)
				{
					_password = value;
					OnPropertyChanged("Password");
				}
			}
		}

	}
}
