/*
 * Holds the sender, recipient, message, the sent and received amounts, and two naming strings for
 * the screen that confirms a cash gift. Each setter compares the new value with the stored one and
 * raises a change only when they differ, so re-assigning the same value stays silent. ConfirmLabel
 * and SendNowText are built fresh on each read. Only the display name re-announces a dependent
 * label.
 */
using System;

namespace MibeTec.Model
{
    public class GiveCashConfirmModel : ModelBase
    {
        private string _GiftFrom;
        /// <summary>
        /// Recipient and message start as empty strings, while the sender and both names start null
        /// until set.
        /// </summary>
        private string _GiftTo = "";
        private string _Message = "";
        private decimal _sendAmount;
        private decimal _GetAmount;
        private string _MibeTecDisplayName;
        private string _MibeTecShortName;

        public GiveCashConfirmModel()
        {
        }

        public string GiftFrom
        {
            get { return _GiftFrom; }
            set
            {
                if (_GiftFrom != value)
                {
                    _GiftFrom = value;
                    OnPropertyChanged("GiftFrom");
                }
            }
        }
        public string GiftTo
        {
            get { return _GiftTo; }
            set
            {
                if (_GiftTo != value)
                {
                    _GiftTo = value;
                    OnPropertyChanged("GiftTo");
                }
            }
        }
        public string Message
        {
            get { return _Message; }
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged("Message");
                }
            }
        }
        public decimal SendAmount
        {
            get { return _sendAmount; }
            set
            {
                if (_sendAmount != value)
                {
                    _sendAmount = value;
                    OnPropertyChanged("SendAmount");
                }
            }
        }
        /// <summary>
        /// Stored apart from SendAmount; nothing here derives one amount from the other.
        /// </summary>
        public decimal GetAmount
        {
            get { return _GetAmount; }
            set
            {
                if(_GetAmount != value)
                {
                    _GetAmount = value;
                    OnPropertyChanged("GetAmount");
                }
            }
        }
        public string MibeTecDisplayName
        {
            get { return _MibeTecDisplayName; }
            set
            {
                if (_MibeTecDisplayName != value)
                {
                    _MibeTecDisplayName = value;
                    OnPropertyChanged("MibeTecDisplayName");
                    // ConfirmLabel reads this name, so it is re-announced with it to refresh any
                    // binding.
                    OnPropertyChanged("ConfirmLabel");
                }
            }
        }
        public string MibeTecShortName
        {
            get { return _MibeTecShortName; }
            set
            {
                if (_MibeTecShortName != value)
                {
                    _MibeTecShortName = value;
                    OnPropertyChanged("MibeTecShortName");
                }
            }
        }
        public string ConfirmLabel
        {
            get
            {
                // String concatenation treats a null name as empty, so before a name is set this
                // reads "Review your  gift and confirm below."
                return "Review your " + MibeTecDisplayName + " gift and confirm below.";
            }
        }
        /// <summary>
        /// No change is raised for this text when MibeTecShortName changes, so it is read with
        /// whatever name was set before binding. Throws while the short name is null.
        /// </summary>
        public string SendNowText
        {
            get
            {
                return "SEND " + MibeTecShortName.ToUpper() + " NOW";
            }
        }
    }
}
