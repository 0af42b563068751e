using System.ComponentModel;

namespace MibeTec.Model
{
    /// <summary>
    /// Base of the view models: change notices for bindings, and IsWaiting, which the page's
    /// activity indicator follows while a server call runs.
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty name tells bindings that every property changed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _IsWaiting;
        public bool IsWaiting
        {
            get { return _IsWaiting; }
            set
            {
                if (_IsWaiting != value)
                {
                    _IsWaiting = value;
                    OnPropertyChanged("IsWaiting");
                }
            }
        }
    }
}
