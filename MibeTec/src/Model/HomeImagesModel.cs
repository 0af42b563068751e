/*
 * Tracks which background image is showing and formats a one-based "n of total" label, taking the
 * total from the shared session's image list.
 */
namespace MibeTec.Model
{
    public class HomeImagesModel : ModelBase
    {
        int _currentBackground;
        public int CurrentBackground
        {
            get { return _currentBackground; }
            set
            {
                _currentBackground = value;
                // Only the label is announced, since the label is what reads this value.
                OnPropertyChanged("CurrentBackgroundLabel");
            }
        }

        public string CurrentBackgroundLabel
        {
            // The label is one-based for display, so CurrentBackground 0 with three images reads
            // "1 of 3".
            get { return $"{CurrentBackground + 1} of {Session.MySession.AppModel.BackgroundImages.Count}"; }
        }
    }
}
