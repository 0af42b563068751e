/*
 * Holds the state of the main balance screen: the balance and expiring balance, a status message,
 * a transaction list with its show/hide switch, and the name, text and visibility of four action
 * buttons. Each setter raises a change only when the new value differs from the stored one. A few
 * setters keep derived values in step: the display name re-announces the balance heading,
 * ExpiringBalance drives ShowExpiringBalance, and ShowTransaction keeps HideTransaction as its
 * inverse. FontSize and HideTransaction are plain auto-properties that raise nothing themselves.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace MibeTec.Model
{
    public class MibeTecModel : ModelBase
    {
        #region BindableProperties
        /// <summary>
        /// Backing fields for the bindable properties; the button texts below are defaults that the
        /// setters may replace.
        /// </summary>
        private bool _ShowStatusMessage;
        private string _StatusMessage;
        private string _MibeTecDisplayName;
        private string _MibeTecShortName;
        private bool _ShowTransaction;
        private decimal _accountBalance;
        private decimal _ExpiringBalance;
        private bool _ShowExpiringBalance;

        /// <summary>
        /// All four visibility flags start false, so no action button shows until something sets
        /// its flag; names and descriptions start with defaults.
        /// </summary>
        private bool _payButtonVisible;
        private string _payButtonName = "PAY";
        private string _payButtonText = "Use your MibeTec balance to pay for green fees, beverage cart and merchandise. It's the easiest way to pay and get rewarded!";

        private bool _reloadButtonVisible;
        private string _reloadButtonText = "Add MibeTec to your balance and get extra cash!";
        private string _reloadButtonName = "RELOAD";

        private bool _tipButtonVisible;
        private string _tipButtonText = "Is your wallet a little light on cash?  Reward the staff with tips using your MibeTec.";
        private string _tipButtonName = "TIP";

        private bool _giveButtonVisible;
        private string _giveButtonText = "Send your friends the Gift of MibeTec or even Pay your friendly wagers using MibeTec. When you do we add 10% to your account!";
        private string _giveButtonName = "GIVE CASH / GET CASH";
        /// <summary>
        /// Created with the model, so the list is non-null from construction; replacing it through
        /// the setter raises no change.
        /// </summary>
        public ObservableCollection<TransactionsDetailModel> Transactions { get; set; } = new ObservableCollection<TransactionsDetailModel>();

        /// <summary>
        /// Toggles the status line independently of StatusMessage; clearing the message does not
        /// hide it.
        /// </summary>
        public bool ShowStatusMessage
        {
            get { return _ShowStatusMessage; }
            set
            {
                if (_ShowStatusMessage != value)
                {
                    _ShowStatusMessage = value;
                    OnPropertyChanged("ShowStatusMessage");
                }
            }
        }
        public string StatusMessage
        {
            get { return _StatusMessage; }
            set
            {
                if (_StatusMessage != value)
                {
                    _StatusMessage = value;
                    OnPropertyChanged("StatusMessage");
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
                    // MibeTecBalanceName is built from the display name, so it is re-announced with
                    // it.
                    OnPropertyChanged("MibeTecBalanceName");
                }
            }
        }
        /// <summary>
        /// Unlike the display name, the short name feeds no derived text in this class, so only its
        /// own change is raised.
        /// </summary>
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
        public string MibeTecBalanceName
        {
            // Read fresh each time; a null display name concatenates as empty, giving "My
            // Balance".
            get { return "My " + MibeTecDisplayName + " Balance"; }
        }
        public bool ShowTransaction
        {
            get { return _ShowTransaction; }
            set
            {
                if (_ShowTransaction != value)
                {
                    _ShowTransaction = value;
                    // HideTransaction is assigned before either event is raised, so handlers see a
                    // consistent pair; for example, showing sets Show true and Hide false.
                    HideTransaction = !_ShowTransaction;
                    OnPropertyChanged("ShowTransaction");
                    OnPropertyChanged("HideTransaction");
                }
            }
        }
        /// <summary>
        /// A plain auto-property that raises no change when set.
        /// </summary>
        public int FontSize { get; set; }
        /// <summary>
        /// Changing the balance here touches no button visibility; those flags are set from
        /// outside.
        /// </summary>
        public decimal AccountBalance
        {
            get { return _accountBalance; }
            set
            {
                if (_accountBalance != value)
                {
                    _accountBalance = value;
                    OnPropertyChanged("AccountBalance");
                }
            }
        }
        /// <summary>
        /// Zero is the stored default, so assigning 0 to a fresh model raises nothing and
        /// ShowExpiringBalance stays false.
        /// </summary>
        public decimal ExpiringBalance
        {
            get { return _ExpiringBalance; }
            set
            {
                if (_ExpiringBalance != value)
                {
                    _ExpiringBalance = value;
                    OnPropertyChanged("ExpiringBalance");
                    // Shown only for a positive amount: 5.00 turns it on, and 0 or a negative
                    // value turns it off. The ShowExpiringBalance event follows only if its value
                    // flips.
                    ShowExpiringBalance = _ExpiringBalance > 0.00M;
                }
            }
        }
        /// <summary>
        /// Can also be set directly, and the value then holds until ExpiringBalance next changes.
        /// </summary>
        public bool ShowExpiringBalance
        {
            get { return _ShowExpiringBalance; }
            set
            {
                if (_ShowExpiringBalance != value)
                {
                    _ShowExpiringBalance = value;
                    OnPropertyChanged("ShowExpiringBalance");
                }
            }
        }

        /// <summary>
        /// Starts true to match ShowTransaction's default of false; only the ShowTransaction setter
        /// raises its change event.
        /// </summary>
        public bool HideTransaction { get; set; } = true;

        public bool PayButtonVisible
        {
            get { return _payButtonVisible; }
            set
            {
                // As in every setter of this class, an equal value is ignored and no event is
                // raised.
                if (_payButtonVisible != value)
                {
                    _payButtonVisible = value;
                    OnPropertyChanged("PayButtonVisible");
                }
            }
        }
        public string PayButtonName
        {
            get { return _payButtonName; }
            set
            {
                if (_payButtonName != value)
                {
                    _payButtonName = value;
                    OnPropertyChanged("PayButtonName");
                }
            }
        }
        public string PayButtonText
        {
            get { return _payButtonText; }
            set
            {
                if (_payButtonText != value)
                {
                    _payButtonText = value;
                    OnPropertyChanged("PayButtonText");
                }
            }
        }
        /// <summary>
        /// The reload, tip and give buttons follow the same visibility, text and name pattern as
        /// pay, each trio settable separately.
        /// </summary>
        public bool ReloadButtonVisible
        {
            get { return _reloadButtonVisible; }
            set
            {
                if (_reloadButtonVisible != value)
                {
                    _reloadButtonVisible = value;
                    OnPropertyChanged("ReloadButtonVisible");
                }
            }
        }
        public string ReloadButtonText
        {
            get { return _reloadButtonText; }
            set
            {
                if (_reloadButtonText != value)
                {
                    _reloadButtonText = value;
                    OnPropertyChanged("ReloadButtonText");
                }
            }
        }
        public string ReloadButtonName
        {
            get { return _reloadButtonName; }
            set
            {
                if(_reloadButtonName != value)
                {
                    _reloadButtonName = value;
                    OnPropertyChanged("ReloadButtonName");
                }
            }
        }
        public bool TipButtonVisible
        {
            get { return _tipButtonVisible; }
            set
            {
                if (_tipButtonVisible != value)
                {
                    _tipButtonVisible = value;
                    OnPropertyChanged("TipButtonVisible");
                }
            }
        }
        public string TipButtonText
        {
            get { return _tipButtonText; }
            set
            {
                if (_tipButtonText != value)
                {
                    _tipButtonText = value;
                    OnPropertyChanged("TipButtonText");
                }
            }
        }
        public string TipButtonName
        {
            get { return _tipButtonName; }
            set
            {
                if (_tipButtonName != value)
                {
                    _tipButtonName = value;
                    OnPropertyChanged("TipButtonName");
                }
            }
        }
        /// <summary>
        /// Visibility of the give-cash button; like the other flags, it is set only from outside
        /// this model.
        /// </summary>
        public bool GiveButtonVisible
        {
            get { return _giveButtonVisible; }
            set
            {
                if (_giveButtonVisible != value)
                {
                    _giveButtonVisible = value;
                    OnPropertyChanged("GiveButtonVisible");
                }
            }
        }
        public string GiveButtonText
        {
            get { return _giveButtonText; }
            set
            {
                if (_giveButtonText != value)
                {
                    _giveButtonText = value;
                    OnPropertyChanged("GiveButtonText");
                }
            }
        }
        public string GiveButtonName
        {
            get { return _giveButtonName; }
            set
            {
                if (_giveButtonName != value)
                {
                    _giveButtonName = value;
                    OnPropertyChanged("GiveButtonName");
                }
            }
        }
        #endregion
    }
}
