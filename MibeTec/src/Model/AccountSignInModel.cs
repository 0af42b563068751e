/*
 * Holds the e-mail address and password typed on a sign-in form. Each setter raises a change
 * notice through ModelBase only when the new value differs from the stored one.
 */
namespace MibeTec.Model
{
	public class AccountSignInModel : ModelBase
	{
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
