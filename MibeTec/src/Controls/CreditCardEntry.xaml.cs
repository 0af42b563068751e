/*
 * Card-entry control that formats the card number as it is typed, shows the detected card type's
 * logo and parses the expiry month and year. It moves focus from number to month, year and postal
 * code as each field fills. All handlers write into one CreditCardEntryModel reached through
 * myModel, which is also the BindingContext.
 */
using System;

using Xamarin.Forms;
using MibeTec.Model;
using Xamarin.Forms.Xaml;

namespace MibeTec.Controls
{
    public partial class CreditCardEntry : StackLayout
    {
        private CreditCardEntryModel _myModel;
        /// <summary>
        /// Resolved on first use by adopting a CreditCardEntryModel BindingContext or creating and
        /// assigning a new one; the cached instance is returned afterwards even if BindingContext
        /// later changes.
        /// </summary>
        private CreditCardEntryModel myModel
        {
            get
            {
               if (_myModel == null)
                {
                    if (BindingContext is CreditCardEntryModel)
                        _myModel = (CreditCardEntryModel)this.BindingContext;
                    else
                    {
                        _myModel = new CreditCardEntryModel();
                        BindingContext = _myModel;
                    }

                }
                return _myModel;
            }

            set
            {
                _myModel = value;
                BindingContext = _myModel;
            }
        }
        public CreditCardEntry()
        {
            // Handlers are attached after InitializeComponent because the named entries exist only
            // once the XAML is loaded.
            InitializeComponent();

            //Handle my text changes
            CCNumber.TextChanged += CCNumber_TextChanged;
            ExpMonth.TextChanged += ExpMonth_TextChanged;
            ExpYear.TextChanged += ExpYear_TextChanged;
            PostalCode.TextChanged += PostalCode_TextChanged;
        }

        private void CCNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A shorter new text counts as a deletion and skips formatting; anything else,
            // including null text, goes through type detection and spacing.
            if ((e.OldTextValue != null && e.NewTextValue != null)
                && (e.NewTextValue.Length < e.OldTextValue.Length))
            {
                if(e.OldTextValue.EndsWith(" "))
                {
                    // Deleting an auto-inserted space also drops the digit before it: old "1234 "
                    // and new "1234" set the model to "123".
                    myModel.CreditCardNumber = e.NewTextValue.Substring(0, e.NewTextValue.Length - 1);
                }
            }
            else
            {
                myModel.CardType = myModel.TryGetCardType(e.NewTextValue);
                ccTypeImage.Source = GetCCTypeImage(myModel.CardType);
                //Check length of this guy and add spaces when we hit certain numbers
                if (myModel.CreditCardNumber.Length == 4)
                {
                    // Every card type gets its first space after four digits, so "1234" becomes
                    // "1234 ".
                    myModel.CreditCardNumber += " ";
                }

                // AMEX is grouped 4-6-5: a space at length 11, and 17 characters (15 digits plus
                // two spaces) completes the number.
                if (myModel.CardType == CardTypes.AMEX)
                {
                    if (myModel.CreditCardNumber.Length == 11)
                    {
                        myModel.CreditCardNumber += " ";

                    }
                    if (myModel.CreditCardNumber.Length == 17)
                    {
                        //Move our focus to Exp Month
                        ExpMonth.Focus();
                    }

                }
                else
                {
                    // Other types are grouped 4-4-4-4: spaces at lengths 9 and 14, and 19
                    // characters (16 digits plus three spaces) completes the number.
                    if (myModel.CreditCardNumber.Length == 9 ||
                        myModel.CreditCardNumber.Length == 14)
                    {
                        myModel.CreditCardNumber += " ";

                    }
                    if (myModel.CreditCardNumber.Length == 19)
                    {
                        //Move our focus to Exp Month
                        ExpMonth.Focus();
                    }
                }
            }

        }

        private ImageSource GetCCTypeImage(CardTypes cardType)
        {
            // Maps the four known types to embedded image resources; any other type yields null,
            // which clears the logo.
            switch (cardType)
            {
                case CardTypes.AMEX:
                    return ImageSource.FromResource("MibeTec.Resources.cc_amex.png");

                case CardTypes.Discover:
                    return ImageSource.FromResource("MibeTec.Resources.cc_disc.png");

                case CardTypes.MasterCard:
                    return ImageSource.FromResource("MibeTec.Resources.cc_mstr.png");

                case CardTypes.Visa:
                    return ImageSource.FromResource("MibeTec.Resources.cc_visa.png");

                default:
                    return null;
            }

        }

        private void ExpMonth_TextChanged(object sender, TextChangedEventArgs e)
        {

            int m;
            if (int.TryParse(ExpMonth.Text, out m))
            {
                myModel.ExpMonth = m;
                // A value above 1, such as "3", moves focus to the year at once, while "0" or "1"
                // waits for a second character, and the length check below then moves it.
                if (m > 1)
                {
                    //Move the focust to the year
                    ExpYear.Focus();
                }

            }
            if (ExpMonth.Text != null && ExpMonth.Text.Length == 2)
            {
                //Move the focust to the year
                ExpYear.Focus();
            }
        }

        private void ExpYear_TextChanged(object sender, TextChangedEventArgs e)
        {
            int year;
            if (int.TryParse(ExpYear.Text, out year))
            {
                // The year is stored as typed, so "27" is kept as 27; text that does not parse
                // leaves the previous value in place.
                myModel.ExpYear = year;

            }
            if (ExpYear.Text != null && ExpYear.Text.Length == 2)
            {
                //Move the focust to the postal code
                PostalCode.Focus();
            }
        }

        private void PostalCode_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
