/*
 * Holds the typed feedback text, raising PropertyChanged for Feedback only when the text actually
 * changes.
 */
namespace MibeTec.Model
{
    /// <summary>
    /// The feedback text typed on SendFeedback.
    /// </summary>
    public class FeedbackModel : ModelBase
    {
        private string _Feedback;
        public string Feedback
        {
            get { return _Feedback; }
            set
            {
                if (_Feedback != value)
                {
                    _Feedback = value;
                    OnPropertyChanged("Feedback");
                }
            }
        }
    }
}
