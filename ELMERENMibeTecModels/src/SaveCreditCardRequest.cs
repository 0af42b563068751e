/*
 * Validates a card before it is saved. A masked number is typed from a zero-filled copy and skips
 * the Luhn check, while a full number is stripped to digits, typed and Luhn-checked. Validate then
 * checks the expiry and finally copies the first and last four characters. SetType stores Type
 * only when TryParseCardType recognises the number.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;

namespace ELMEREN.MibeTec.Models
{
    public class SaveCreditCardRequest : RequestBase, IValidatableObject
    {
        [Required(AllowEmptyStrings = false, ErrorMessage = "Credit Card Number Required")]
        public virtual string Number { get; set; } = "";
        [Required(AllowEmptyStrings = false, ErrorMessage = "First Name Required")]
        public virtual string FirstName { get; set; } = "";
        [Required(AllowEmptyStrings = false, ErrorMessage = "Last Name Required")]
        public virtual string LastName { get; set; } = "";
        [Required(ErrorMessage = "Exp Month Required"), Range(1, 12, ErrorMessage = "Invalid Exp Month")]
        public virtual int ExpMonth { get; set; }
        [Required(ErrorMessage = "Exp Year Required"), Range(2010, 9999, ErrorMessage = "Invalid Exp Year")]
        public virtual int ExpYear { get; set; }
        public virtual string FirstFour { get; set; } = "";
        public virtual string LastFour { get; set; } = "";
        [Required(AllowEmptyStrings = false, ErrorMessage = "Postal Code Required")]
        public virtual string PostalCode { get; set; } = "";

        /// <summary>
        /// Set only through SetType; if no pattern matches, Type keeps its previous value.
        /// </summary>
        public CreditCardType Type { get; private set; }


        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            ValidationResult validationResult;
            // A masked number such as "4111********1111" is 16 long and contains 8 stars, the
            // length minus 8, so it is typed as "4111000000001111", a Visa, and its Luhn check is
            // skipped.
            if (Number.Length > 8 && Number.Contains("".PadLeft(Number.Length - 8, '*')))
            {
                validationResult = SetType(Number.Replace('*', '0'));
            }
            else
            {
                validationResult = ValidateAndSetType();
            }

            if (validationResult != null)
                yield return validationResult;

            // The year must lie between the current UTC year and ten years ahead: when the current
            // year is Y, years Y to Y+10 pass.
            if (ExpYear < DateTime.UtcNow.Year || ExpYear > DateTime.UtcNow.Year + 10)
                yield return new ValidationResult("Invalid Expiration Year", new string[] { "ExpYear" });

            // A card is valid through its expiry month; 3/2030 runs until 1 April 2030. A month
            // outside 1-12 is refused here, and a year no date has by the year check above.
            if (ExpMonth < 1 || ExpMonth > 12)
                yield return new ValidationResult("Invalid Exp Month", new string[] { "ExpMonth" });
            else if (ExpYear >= 1 && ExpYear <= 9999 && new DateTime(ExpYear, ExpMonth, 1).AddMonths(1) < DateTime.UtcNow)
                yield return new ValidationResult("Invalid Expiration Month and Year", new string[] { "ExpMonth", "ExpYear" });

            // These lines run only when the caller enumerates the sequence to its end; a masked
            // number yields its visible digits here, such as "4111" and "1111".
            if (Number.Length >= 4)
            {
                FirstFour = Number.Substring(0, 4);
                LastFour = Number.Substring(Number.Length - 4);
            }
        }

        /// <summary>
        /// Rewrites Number to its digits alone, so "4111 1111 1111 1111" becomes
        /// "4111111111111111"; only a number that gets a type also gets the Luhn check.
        /// </summary>
        private ValidationResult ValidateAndSetType()
        {
            Number = Regex.Replace(Number ?? string.Empty, "[^0-9]+", string.Empty);
            ValidationResult typeValidation = SetType(Number);
            if (typeValidation != null)
                return typeValidation;

            if (!IsLuhnValid(Number))
                return new ValidationResult("Invalid card number specified", new string[] { "Number" });

            return null;
        }

        /// <summary>
        /// Working from the rightmost digit, every second digit is doubled by the shift, and 9 is
        /// taken from any result above 9; "79927398713" sums to 70, so it passes. Input with no
        /// digits sums to 0 and also passes.
        /// </summary>
        public static bool IsLuhnValid(string number)
        {
            int sum = number.ToCharArray()
                .Where(c => Char.IsDigit(c))
                .Reverse()
                .Select((c, i) => (c - 48) << (i & 1))
                .Sum(d => d > 9 ? d - 9 : d);

            return sum % 10 == 0;
        }

        /// <summary>
        /// Returns null on success and an error naming Number otherwise.
        /// </summary>
        private ValidationResult SetType(string number)
        {
            CreditCardType ccType;
            if (!TryParseCardType(number, out ccType))
                return new ValidationResult("Could not determine card type", new string[] { "Number" });

            this.Type = ccType;

            return null;
        }

        /// <summary>
        /// Recognises Visa with 13 or 16 digits starting with 4, MasterCard with 16 digits starting
        /// 51 to 55, AMEX with 15 digits starting 34 or 37, and Discover with 16 digits starting
        /// 6011 or 65. No separators are allowed, and when it returns false cardType is left as
        /// Visa.
        /// </summary>
        public static bool TryParseCardType(string number, out CreditCardType cardType)
        {
            cardType = CreditCardType.Visa;
            if (string.IsNullOrEmpty(number))
            {
                return false;
            }

            if (Regex.IsMatch(number, "^4[0-9]{12}(?:[0-9]{3})?$"))
            {
                cardType = CreditCardType.Visa;
            }
            else if (Regex.IsMatch(number, "^5[1-5][0-9]{14}$"))
            {
                cardType = CreditCardType.MasterCard;
            }
            else if (Regex.IsMatch(number, "^3[47][0-9]{13}$"))
            {
                cardType = CreditCardType.AMEX;
            }
            else if (Regex.IsMatch(number, "^6(?:011|5[0-9]{2})[0-9]{12}$"))
            {
                cardType = CreditCardType.Discover;
            }
            else
            {
                return false;
            }
            return true;
        }
    }
}
