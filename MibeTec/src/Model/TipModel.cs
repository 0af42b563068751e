/*
 * Backs the tipping screen, where the tip is a plain dollar amount chosen from whole-dollar
 * buttons or typed in. Text typed into AmountText is parsed into TipAmount, and ProcessTip sets
 * the tip from a button's value. Both paths re-announce the Pay/Reload visibility pair and run
 * SelectButtons, which marks the button whose dollar value equals the tip, or else the "Other"
 * button. Pay is offered while the tip fits the balance. Buttons must be assigned, with a
 * negative-valued entry, before any of these run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;

namespace MibeTec.Model
{
    public class TipModel : ModelBase
    {
        private string _AmountText;
        private decimal _accountBalance;
        private string _MibeTecDisplayName;
        private string _MibeTecShortName;
        /// <summary>
        /// -1 means no fixed-amount button matches; SelectButtons writes this value after each
        /// pass.
        /// </summary>
        private int _SelectedAmount = -1;
        public TipModel()
        {
            TipCommand = new Command<string>(ProcessTip);
        }

        public ICommand TipCommand { get; protected set; }
        /// <summary>
        /// Raises no change when assigned directly. ReformatAmounts refreshes the text and
        /// selection but not the Pay/Reload pair, which RefreshBalance re-announces.
        /// </summary>
        public decimal TipAmount { get; set; }
        public void ReformatAmounts()
        {
            _AmountText = TipAmount > 0 ? TipAmount.ToString("0.00") : "";
            OnPropertyChanged("AmountText");

            SelectButtons();
        }

        public string AmountText
        {
            get { return _AmountText ?? TipAmount.ToString("0.00"); }
            set
            {
                decimal amount = 0.00M;
                if (_AmountText != value)
                {
                    _AmountText = value;

                    // Unparsable text gives 0. Unlike PayModel, the AmountText event is raised
                    // last, after TipAmount and the button selection are updated.
                    decimal.TryParse(value, out amount);
                    if (amount != TipAmount)
                    {
                        TipAmount = amount;

                        OnPropertyChanged("Buttons");
                        OnPropertyChanged("PayButtonIsVisible");
                        OnPropertyChanged("ReloadButtonIsVisible");
                        SelectButtons();
                    }
                    OnPropertyChanged("AmountText");
                }
            }
        }
        internal void RefreshBalance()
        {
            OnPropertyChanged("AccountBalance");
            OnPropertyChanged("PayButtonIsVisible");
            OnPropertyChanged("ReloadButtonIsVisible");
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
                    OnPropertyChanged("PayButtonIsVisible");
                    OnPropertyChanged("ReloadButtonIsVisible");
                }
            }
        }
        public void ProcessTip(string value)
        {
            // decimal.Parse throws on text it cannot read. A negative value from Other becomes 0,
            // and "10" sets a tip of 10.00.
            decimal amount = decimal.Parse(value);
            amount = (amount < 0) ? 0.00M : amount;

            if (amount != TipAmount)
            {
                TipAmount = amount;
                // Because TipAmount already equals amount, the AmountText setter only stores and
                // announces the text here.
                AmountText = (amount > 0) ? amount.ToString("0.00") : "";
                SelectButtons();

                OnPropertyChanged("Buttons");
                OnPropertyChanged("PayButtonIsVisible");
                OnPropertyChanged("ReloadButtonIsVisible");
            }
        }
        public bool PayButtonIsVisible
        {
            // Only the tip is weighed against the balance: a tip of 10.00 with a balance of 8.00
            // hides Pay and shows Reload.
            get { return TipAmount <= AccountBalance; }
        }
        public bool ReloadButtonIsVisible
        {
            get { return !PayButtonIsVisible; }
        }

        public List<TipAmountButtonModel> Buttons { get; set; }
        private void SelectButtons()
        {
            int selected = -1;

            foreach (TipAmountButtonModel button in Buttons)
            {
                if (button.GetSelected())
                {
                    button.Selected = true;
                    // Button values are whole dollars, so a tip of 10.00 selects the $10 button,
                    // while 10.50 matches none and falls to Other.
                    selected = button.TipAmount;
                }
                else
                {
                    button.Selected = false;
                }
            }
            if (selected == -1)
            {
                // FirstOrDefault yields null when there is no negative-valued button, and setting
                // Selected on it then throws.
                Buttons.FirstOrDefault(x => x.TipAmount < 0).Selected = true;
            }

            SelectedAmount = selected;
            OnPropertyChanged("Buttons");
        }
        public int SelectedAmount
        {
            get { return _SelectedAmount; }
            set
            {
                if (_SelectedAmount != value)
                {
                    _SelectedAmount = value;
                    OnPropertyChanged("SelectedAmount");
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
                    OnPropertyChanged("OutOfCashMessage");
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
                    OnPropertyChanged("MibeTecBalanceName");
                    OnPropertyChanged("PayButtonTitle");
                }
            }
        }
        public string MibeTecBalanceName
        {
            // Uppercases the short name; throws while MibeTecShortName is still null.
            get { return MibeTecShortName.ToUpper() + " BALANCE"; }
        }
        public string OutOfCashMessage
        {
            get { return "OOPS, YOU'RE SHORT ON " + MibeTecDisplayName?.ToUpper(); }
        }
        public string PayButtonTitle
        {
            get { return "PAY WITH " + MibeTecShortName.ToUpper(); }
        }
    }

    /// <summary>
    /// One tip choice on the tipping screen; Model must be set to the owning TipModel before
    /// GetSelected runs.
    /// </summary>
    public class TipAmountButtonModel
    {
        public TipModel Model { get; set; }
        public int TipAmount { get; set; }
        public string Text
        {
            get
            {
                // Non-negative values render as "$10"-style captions; negative ones read "Other".
                return (TipAmount < 0) ? "Other" : string.Format("${0}", TipAmount);
            }
        }
        public string TipAmountText
        {
            get { return TipAmount.ToString(); }
        }

        public bool GetSelected()
        {
            // The int value is compared exactly with the decimal tip, so 5 equals 5.00; zero and
            // negative buttons never match here.
            return TipAmount > 0 && Model.TipAmount > 0.00M && TipAmount == Model.TipAmount;
        }
        public bool Selected { get; set; }
        public Color BackgroundColor
        {
            // Uses the same two-state colour scheme as the percentage buttons on the pay screen.
            get
            {
                if (!Selected)
                {
                    return Color.Black.MultiplyAlpha(0.2);
                }
                return Color.White;
            }
        }
        public Color TextColor
        {
            get
            {
                if (!Selected)
                {
                    return Color.White;
                }
                return Color.Black;
            }
        }
    }
}
