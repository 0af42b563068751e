/*
 * Backs the pay screen, where the user enters an amount due and a tip, picks a percentage tip
 * button, and pays if the balance covers the total. Text typed into AmountText or TipText is
 * parsed into AmountDue or TipAmount, and ProcessTip computes the tip from a button's percent.
 * Each path re-announces the total and the Pay/Reload visibility pair, then runs SelectButtons,
 * which marks the button whose percentage reproduces the current tip, or else the "Other" button.
 * Buttons must be assigned, holding an entry with a negative percent, before any of these run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;

namespace MibeTec.Model
{
    public class PayModel : ModelBase
    {
        private string _TipText;
        private string _AmountText;
        private decimal _accountBalance;
        private string _MibeTecShortName;
        private string _MibeTecDisplayName;
        private int _SelectedPercent = -1;
        public PayModel()
        {
            // Zero matches the defaults, so these assignments raise no change events.
            AccountBalance = 0.0M;
            AmountDue = 0.00M;
            TipAmount = 0.00M;

            // The command parameter is a button's percent as text, such as "15", or a negative
            // value for Other.
            TipCommand = new Command<string>(ProcessTip);
        }

        public ICommand TipCommand { get; protected set; }
        /// <summary>
        /// A plain field, so assigning it from outside raises no change; callers follow with
        /// ReformatAmounts, which raises it.
        /// </summary>
        public decimal AmountDue;
        public decimal TipAmount { get; set; }
        public string TipText
        {
            // Until text is typed, the tip shows as TipAmount formatted, for example "0.00";
            // ReformatAmounts sets it to "" for zero.
            get { return _TipText ?? TipAmount.ToString("0.00"); }
            set
            {
                decimal amount = 0.00M;
                if (_TipText != value)
                {
                    _TipText = value;
                    OnPropertyChanged("TipText");

                    // Unparsable text counts as 0, so clearing the field removes the tip.
                    decimal.TryParse(value, out amount);
                    if (amount != TipAmount)
                    {
                        TipAmount = amount;
                        OnPropertyChanged("Total");
                        OnPropertyChanged("TipAmount");

                        OnPropertyChanged("Buttons");
                        OnPropertyChanged("PayButtonIsVisible");
                        OnPropertyChanged("ReloadButtonIsVisible");
                        SelectButtons();
                    }
                }
            }
        }
        public void ReformatAmounts()
        {
            _AmountText = AmountDue > 0 ? AmountDue.ToString("0.00") : "";
            _TipText = TipAmount > 0 ? TipAmount.ToString("0.00") : "";

            OnPropertyChanged("AmountText");
            OnPropertyChanged("TipText");
            OnPropertyChanged("Total");
            OnPropertyChanged("AmountDue");
            OnPropertyChanged("TipAmount");
            OnPropertyChanged("PayButtonIsVisible");
            OnPropertyChanged("ReloadButtonIsVisible");

            SelectButtons();
        }
        private void SelectButtons()
        {
            int selected = -1;

            // A button matches when its percentage of AmountDue equals TipAmount; for example,
            // AmountDue 50.00 with a tip of 7.50 matches 15%. If several buttons match, the last
            // one's percent is kept.
            foreach (TipButtonModel button in Buttons)
            {
                if (button.GetSelected())
                {
                    button.Selected = true;
                    selected = button.TipPercent;
                }
                else
                {
                    button.Selected = false;
                }
            }
            // With no match, as for a tip of 6.00 on 50.00, the first negative-percent button is
            // selected and SelectedPercent is set to -1. FirstOrDefault returns null if there is
            // no such button, and setting Selected on it then throws.
            if (selected == -1)
            {
                Buttons.FirstOrDefault(x => x.TipPercent < 0).Selected = true;
            }

            SelectedPercent = selected;
            OnPropertyChanged("Buttons");
        }
        public int SelectedPercent
        {
            get
            {
                return _SelectedPercent;
            }
            set
            {
                if (_SelectedPercent != value)
                {
                    _SelectedPercent = value;

                    OnPropertyChanged("SelectedPercent");
                }
            }
        }

        public string AmountText
        {
            get { return _AmountText ?? AmountDue.ToString("0.00"); }
            set
            {
                decimal amount = 0.00M;
                if (_AmountText != value)
                {
                    _AmountText = value;
                    OnPropertyChanged("AmountText");

                    decimal.TryParse(value, out amount);
                    if (amount != AmountDue)
                    {
                        AmountDue = amount;
                        OnPropertyChanged("Total");
                        OnPropertyChanged("AmountDue");

                        OnPropertyChanged("Buttons");
                        OnPropertyChanged("PayButtonIsVisible");
                        OnPropertyChanged("ReloadButtonIsVisible");
                        SelectButtons();
                    }
                }
            }
        }
        internal void RefreshBalance()
        {
            OnPropertyChanged("AccountBalance");
            OnPropertyChanged("PayButtonIsVisible");
            OnPropertyChanged("ReloadButtonIsVisible");
        }
        public decimal Total
        {
            get { return AmountDue + TipAmount; }
            // Assignments are ignored; the value is always the sum of AmountDue and TipAmount.
            set { }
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
            int percent = int.Parse(value);
            // int.Parse throws on non-integer text. A negative percent gives a zero tip, and "15"
            // with AmountDue 40.00 gives 6.00.
            decimal amount = (percent < 0) ? 0.00M : AmountDue * percent / 100.0M;

            if (amount != TipAmount)
            {
                TipAmount = amount;
                // TipAmount already holds amount, so this runs only the text branch of the TipText
                // setter and skips its parse branch.
                TipText = amount > 0 ? amount.ToString("0.00") : "";
                SelectButtons();

                OnPropertyChanged("TipText");
                OnPropertyChanged("Total");
                OnPropertyChanged("TipAmount");
                OnPropertyChanged("Buttons");
                OnPropertyChanged("PayButtonIsVisible");
                OnPropertyChanged("ReloadButtonIsVisible");
            }
        }
        public bool PayButtonIsVisible
        {
            // Equal values count as affordable: a total of 25.00 against a balance of 25.00 shows
            // Pay.
            get { return Total <= AccountBalance; }
        }
        public bool ReloadButtonIsVisible
        {
            get { return !PayButtonIsVisible; }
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
                    OnPropertyChanged("PayButtonTitle");
                    OnPropertyChanged("BalanceLabel");
                }
            }
        }
        public string PayButtonTitle
        {
            // Throws while MibeTecShortName is null, as does BalanceLabel below; OutOfCashMessage
            // instead tolerates a null display name.
            get { return "PAY WITH " + MibeTecShortName.ToUpper(); }
        }
        public string BalanceLabel
        {
            get { return MibeTecShortName.ToUpper() + " BALANCE"; }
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
        public string OutOfCashMessage
        {
            get { return "OOPS, YOU'RE SHORT ON " + MibeTecDisplayName?.ToUpper(); }
        }
        public List<TipButtonModel> Buttons { get; set; }
    }

    /// <summary>
    /// One tip choice on the pay screen; Model must point at the owning PayModel before its amount
    /// or selection is read.
    /// </summary>
    public class TipButtonModel
    {
        public PayModel Model { get; set; }
        public int TipPercent { get; set; }
        public string TipPercentText
        {
            get { return TipPercent.ToString(); }
        }
        public string Text
        {
            get
            {
                return (TipPercent < 0) ? "Other" : string.Format("{0}%", TipPercent);
            }
        }
        private decimal TipAmount
        {
            get
            {
                // A non-negative percent yields its share of AmountDue; the Other button mirrors
                // whatever tip is currently set.
                if (TipPercent >= 0)
                {
                    return Model.AmountDue * TipPercent / 100.0M;
                }
                else
                {
                    return Model.TipAmount;
                }
            }
        }
        public bool GetSelected()
        {
            // Zero and negative percents never match, so Other is chosen only by the fallback in
            // SelectButtons. No button matches while AmountDue is zero.
            return TipPercent > 0 && Model.AmountDue > 0.00M && TipAmount == Model.TipAmount;
        }
        public bool Selected { get; set; }
        public Color BackgroundColor
        {
            get
            {
                // The two states swap colours: translucent black with white text when off, and
                // white with black text when on. Neither property raises a change itself.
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
