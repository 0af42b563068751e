/*
 * Backs the form for giving cash to a buddy. It keeps the typed amount both as text and as a
 * decimal, along with the account balance and the buddy's details. Typing into AmountText parses
 * the text into Amount, re-announces the Next/Reload visibility pair and recomputes IsComplete;
 * changing the nickname also recomputes IsComplete. Next is offered while the amount fits the
 * balance, and Reload otherwise. ReformatAmounts goes the other way, rewriting the text from
 * Amount without parsing it back.
 */
using System;
using Xamarin.Forms;

namespace MibeTec.Model
{
    public class GiveCashModel : ModelBase
    {
        private string _AccountBalanceTitle;
        private string _MibeTecDisplayName;
        private bool _ShowExpiringMessage;
        private decimal _accountBalance;
        private string _BuddyEmail;
        private decimal _Amount;
        private string _AmountText;
        private string _Message;
        private string _topMessage = "";
        /// <summary>
        /// Starts empty rather than null because AreFieldsComplete treats only "" as a missing
        /// nickname.
        /// </summary>
        private string _buddyNickName = "";
        private bool _IsComplete;

        public string TopMessage
        {
            get { return _topMessage; }
            set
            {
                if (_topMessage != value)
                {
                    _topMessage = value;
                    OnPropertyChanged("TopMessage");
                }
            }
        }
        public string AccountBalanceTitle
        {
            get { return _AccountBalanceTitle; }
            set
            {
                if (_AccountBalanceTitle != value)
                {
                    _AccountBalanceTitle = value;
                    OnPropertyChanged("AccountBalanceTitle");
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
                    // OutOfCashMessage is built from this name, so it is re-announced with it.
                    OnPropertyChanged("OutOfCashMessage");
                }
            }
        }
        public string OutOfCashMessage
        {
            get { return "OOPS, YOU'RE SHORT ON " + MibeTecDisplayName?.ToUpper(); }
        }
        public bool ShowExpiringMessage
        {
            get { return _ShowExpiringMessage; }
            set
            {
                if (_ShowExpiringMessage != value)
                {
                    _ShowExpiringMessage = value;
                    OnPropertyChanged("ShowExpiringMessage");
                }
            }
        }
        public decimal AccountBalance
        {
            get { return _accountBalance; }
            set
            {
                if (_accountBalance != value)
                {
                    _accountBalance = value;
                    OnPropertyChanged("AccountBalance");
                    // Both buttons depend on the balance, so their bindings are refreshed here as
                    // well.
                    OnPropertyChanged("NextButtonVisible");
                    OnPropertyChanged("ReloadButtonIsVisible");
                }
            }
        }
        public string BuddyEmail
        {
            get { return _BuddyEmail; }
            set
            {
                if (_BuddyEmail != value)
                {
                    _BuddyEmail = value;
                    OnPropertyChanged("BuddyEmail");
                }
            }
        }
        public string BuddyNickName
        {
            get { return _buddyNickName; }
            set
            {
                if (_buddyNickName != value)
                {
                    _buddyNickName = value;
                    OnPropertyChanged("BuddyNickName");
                    IsComplete = AreFieldsComplete();
                }
            }
        }
        public decimal Amount
        {
            get { return _Amount; }
            set
            {
                if (_Amount != value)
                {
                    _Amount = value;
                    // Assigning Amount directly refreshes neither button visibility nor
                    // IsComplete; those follow only from the AmountText setter.
                    OnPropertyChanged("Amount");
                }
            }
        }
        public string AmountText
        {
            get
            {
                // Builds the text from Amount lazily on first read; for example, Amount 0 gives ""
                // rather than "0.00".
                if (_AmountText == null)
                {
                    ReformatAmounts();
                }

                return _AmountText;
            }
            set
            {
                decimal amount = 0.00M;
                if (_AmountText != value)
                {
                    _AmountText = value;
                    OnPropertyChanged("AmountText");

                    // A failed parse leaves amount at 0, so "abc" or "" sets Amount to 0, while
                    // "12.5" sets 12.5 and the text stays as typed.
                    decimal.TryParse(value, out amount);
                    if (amount != Amount)
                    {
                        Amount = amount;
                        OnPropertyChanged("Amount");

                        OnPropertyChanged("NextButtonVisible");
                        OnPropertyChanged("ReloadButtonIsVisible");
                        // Completion is re-evaluated only when the parsed value actually differs
                        // from the current Amount.
                        IsComplete = AreFieldsComplete();
                    }
                }
            }
        }
        public void ReformatAmounts()
        {
            // Writes the backing field instead of going through the AmountText setter, so Amount
            // is not parsed back. Amount 5 gives "5.00"; 0 or less gives "".
            _AmountText = Amount > 0 ? Amount.ToString("0.00") : "";
            OnPropertyChanged("AmountText");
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
        private bool AreFieldsComplete()
        {
            // Requires a positive amount and a nickname other than "". For example, 10.00 with any
            // non-empty nickname is complete, while 0 with any nickname is not.
            return Amount > 0.00M && BuddyNickName != "";
        }
        public bool IsComplete
        {
            get { return _IsComplete; }
            set
            {
                if (_IsComplete != value)
                {
                    _IsComplete = value;
                    OnPropertyChanged("IsComplete");
                }
            }
        }
        public bool NextButtonVisible
        {
            // Equal values count as affordable: a balance of 20.00 with an amount of 20.00 shows
            // Next, while 20.01 shows Reload instead.
            get { return Amount <= AccountBalance; }
        }
        public bool ReloadButtonIsVisible
        {
            get { return !NextButtonVisible; }
        }
    }
}
