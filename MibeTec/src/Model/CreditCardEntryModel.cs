/*
 * Holds the card details entered on a payment form. Unlike the sign-in models, these setters raise
 * a change notice on every assignment, even when the value is unchanged. TryGetCardType works out
 * a card brand from the leading digits, and a caller can store that brand in CardType to drive the
 * displayed brand label.
 */
using System;
using System.Text.RegularExpressions;

namespace MibeTec.Model
{
	public class CreditCardEntryModel : ModelBase
	{
        string _creditCardNumber;
        public string CreditCardNumber
        {
            get { return _creditCardNumber; }
            set
            {
                _creditCardNumber = value;                
                OnPropertyChanged("CreditCardNumber");
            }
        }
        /// <summary>
        /// Expiry parts are nullable, so an empty entry stays null instead of becoming zero.
        /// </summary>
        int? _expMonth;
        public int? ExpMonth
        {
            get { return _expMonth; }
            set
            {
                _expMonth = value;
                OnPropertyChanged("ExpMonth");
            }
        }

        int? _expYear;
        public int? ExpYear
        {
            get { return _expYear; }
            set
            {
                _expYear = value;
                OnPropertyChanged("ExpYear");
            }
        }

        string _postalCode;
        public string PostalCode
        {
            get { return _postalCode; }
            set
            {
                _postalCode = value;
                OnPropertyChanged("PostalCode");
            }
        }

        CardTypes _cardType;
        public CardTypes CardType
        {
            get { return _cardType; }
            set
            {
                _cardType = value;
                // Only CardTypeName is announced here, because it is the label derived from this
                // value; no notice named "CardType" is raised by this setter.
                OnPropertyChanged("CardTypeName");
            }
        }

        public string CardTypeName
        {
            // None gives an empty label, and any other value shows its enum name; for example,
            // Visa gives "Visa".
            get { return CardType == CardTypes.None ? "" : CardType.ToString(); }
        }

        /// <summary>
        /// Prefixes are tested in order and the first match wins: "4" gives Visa, "51" to "55"
        /// MasterCard, "34" or "37" AMEX, and "6011" or "65" followed by two digits Discover.
        /// Anything else gives None. For example, "6512" gives Discover, but "65" alone gives None
        /// because the pattern needs two more digits. A null argument throws from StartsWith.
        /// </summary>
        public CardTypes TryGetCardType(string startOfNumber)
        {
            CardTypes result;
            if (startOfNumber.StartsWith("4"))
                result = CardTypes.Visa;
            else if (Regex.IsMatch(startOfNumber, @"^5[1-5]"))
                result = CardTypes.MasterCard;
            else if (Regex.IsMatch(startOfNumber, @"^3[47]"))
                result = CardTypes.AMEX;
            else if (Regex.IsMatch(startOfNumber, @"^6(?:011|5[0-9]{2})"))
                result = CardTypes.Discover;
            else
                result = CardTypes.None;
            return result;
        }

    }
}
