/*
 * Holds the current and the new password bound on the change-password page. Each setter raises
 * PropertyChanged only when the value actually changes.
 */
namespace MibeTec.Model
{
    /// <summary>
    /// The current and the new password typed on ChangePassword.
    /// </summary>
    public class ChangePasswordModel : ModelBase
    {
        private string _CurrentPassword;
        public string CurrentPassword
        {
            get { return _CurrentPassword; }
            set
            {
                if (_CurrentPassword != value)
                {
                    _CurrentPassword = value;
                    OnPropertyChanged("CurrentPassword");
                }
            }
        }

        private string _NewPassword;
        public string NewPassword
        {
            get { return _NewPassword; }
            set
            {
                // Stored as typed, with nothing here checking its length or comparing it with the
                // current password.
                if (_NewPassword != value)
                {
                    _NewPassword = value;
                    OnPropertyChanged("NewPassword");
                }
            }
        }
    }
}
