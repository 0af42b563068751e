/*
 * Defines a catalogue of numbered errors, plus the per-field validation messages that a response
 * can carry. Catalogue entries are static instances built through the private constructor. The
 * public constructor, GetValidationError and GetUserCantMakeReservation build instances that are
 * not kept in the list but reuse catalogue numbers. Equals, == and GetHashCode look only at
 * Number, so an error with a custom message or a validation list still equals its catalogue entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ELMEREN.MibeTec.Models
{
    /// <summary>
    /// Groups every message reported for one field name.
    /// </summary>
    public class ValidationError
    {
        public string FieldName { get; set; }
        public List<string> Messages { get; set; }
    }

    public class Error
    {
        /// <summary>
        /// Each static error adds itself here through the private constructor; the errors made by
        /// GetValidationError and GetUserCantMakeReservation are not kept.
        /// </summary>
        private static List<Error> Errors = new List<Error>();
        /// <summary>
        /// These fields must stay below Errors: static initializers run in textual order, and the
        /// private constructor adds each instance to that list, which would still be null if it
        /// were declared later.
        /// </summary>
        public static Error Fatal = new Error(99, "Fatal Error Occurred");
        public static Error Network = new Error(98, "Internet Connection Failed");
        /// <summary>
        /// Number 0 with an empty description are the values the public constructor sets, so any
        /// freshly constructed Error compares equal to None.
        /// </summary>
        public static Error None = new Error(0, String.Empty);
        public static Error InvalidAPIVersion = new Error(1, "Invalid API Version");
        public static Error InvalidFacilityDistribution = new Error(2, "Invalid Facility or Destribution Channel");
        public static Error UnAuthorized = new Error(3, "Not Authorized");
        public static Error ValidationError = new Error(4, "Validation Error");
        public static Error InvalidCourse = new Error(5, "Invalid Course");
        public static Error NoTimesAvailable = new Error(6, "TeeTime no longer available, go back to search and try another time");
        public static Error TimeRolled = new Error(7, "Time not longer available, try this time.");
        public static Error ReservationNotFound = new Error(8, "No such reservation");
        public static Error ReservationNotPending = new Error(9, "Reservation not in pending status");
        public static Error AuthenticationError = new Error(10, "Email or Password Invalid");
        public static Error CustomerAlreadyExists = new Error(11, "Email address already in use");
        public static Error NoSuchCustomer = new Error(12, "Customer Doesn't Exist");
        public static Error ResvNotForCustomer = new Error(13, "Customer Doesn't Match Reservation");
        public static Error NoSuchCreditCard = new Error(14, "Credit Card Deosn't Exist");
        public static Error CreditCardNotForThisCustomer = new Error(15, "Credit Card Doesn't Match Customer");
        public static Error Timeout = new Error(16, "Your session has expired, please go back to the search page and select your time and try again");
        public static Error CreditAuth = new Error(17, "We were unable to process the credit card, please check the number and try again");
        public static Error TeeSheetFailed = new Error(18, "We were unable to place the reservation on the courses tee-sheet.");
        public static Error InvalidCardType = new Error(19, "Credit Card type not accepted");
        public static Error CardExpired = new Error(20, "Credit Card Expired");
        public static Error NoCardOnFile = new Error(21, "No Card On File");
        public static Error InvalidPromoCode = new Error(22, "Invalid promo code entered");
        public static Error AddPromoCodeError = new Error(23, "Promo Code Error");
        public static Error ReservationPriceChange = new Error(24, "Price Changed - Do you want to continue?");
        public static Error LocalUserNeedPassword = new Error(25, "<Filled in code>");
        public static Error LocalUserInvalidPassword = new Error(26, "<Filled in code>");
        public static Error UserCantMakeReservation = new Error(27, "User Can not Reserve");
        public static Error InvalidApplication = new Error(28, "Invalid Application");
        public static Error InvalidProfileId = new Error(29, "Invalid ProfileId");
        public static Error ReservationNotComplete = new Error(30, "Reservation not in complete status");
        public static Error ReservationCancelFailed = new Error(31, "Online Cancellation Failed. Please contact the course to cancel.");
        public static Error ReservationCancelWindowError = new Error(32, "The TeeTime is outside the cancellation window. Please contact the course to cancel.");
        public static Error ApplicationObsolete = new Error(33, "App is Obsolete");
        public static Error CardNumberNotSaved = new Error(34, "Customer Card Number Not Saved");
        public static Error InvalidAuthentificationToken = new Error(35, "Invalid Authentification Token");
        public static Error CustomerNotAuthenticated = new Error(36, "Customer Not Authenticated");
        public static Error InvalidReloadAmount = new Error(37, "Invalid Reload Amount");
        public static Error InvalidPaymentSource = new Error(38, "Invalid Payment Source");
        public static Error InvalidEmailAddress = new Error(39, "Invalid Email Address");
        public static Error NoSuchBuddy = new Error(40, "Buddy doesn't exist");
        public static Error InsufficientBalance = new Error(41, "Insufficient MibeTec Balance");
        public static Error InvalidAssetVersion = new Error(42, "Invalid Asset Version");
        public static Error InvalidPassword = new Error(43, "Invalid Password");
        public static Error AssetsUpToDate = new Error(44, "Assets Up to Date");
        public static Error CreditCardRequired = new Error(45, "Please Enter Payment Info");
        public static Error CustomerSuspended = new Error(46, "MibeTec Use is Suspended. Contact Course.");
        public static Error CustomerPendingClosed = new Error(47, "Reload Not Allowed");
        public static Error CustomerClosed = new Error(48, "MibeTec transactions not allowed.");
        public static Error OrderNotFound = new Error(49, "No such order");
        public static Error OrderNotPending = new Error(50, "Order not in pending status");
        public static Error OrderNotForCustomer = new Error(51, "Customer Doesn't Match Order");
        public static Error ReservationCancelNotAllowed = new Error(52, "Online Cancellation Not Allowed. Please contact the course to cancel.");

        /// <summary>
        /// Appends a message under a field and creates the field's entry on first use, so repeated
        /// calls for one field share one entry. Adding Required and then Invalid for Email gives
        /// one entry whose Messages hold both, in call order; a duplicate message is appended
        /// again.
        /// </summary>
        public void AddValidationError(string FieldName, string Message)
        {
            // Field names match by ordinal, case-sensitive string equality, so Email and email
            // become separate entries.
            var existing = ValidationErrors.Where(v => v.FieldName == FieldName).FirstOrDefault();

            if (existing == null)
            {
                existing = new ValidationError { FieldName = FieldName, Messages = new List<string>() };
                ValidationErrors.Add(existing);
            }
            existing.Messages.Add(Message);
        }

        /// <summary>
        /// Number is the error's identity for equality and hashing; Description is only display
        /// text.
        /// </summary>
        public int Number { get; set; }
        public string Description { get; set; }
        public List<ValidationError> ValidationErrors { get; set; }
        /// <summary>
        /// Joins each field's messages with commas and the fields with CRLF, leaving out the field
        /// names. Email [Required, Invalid] and Phone [Too long] give Required,Invalid and then Too
        /// long on the next line. An empty list gives an empty string.
        /// </summary>
        public string ValidationText
        {
            get
            {
                return string.Join("\r\n", ValidationErrors.Select(v => string.Join(",", v.Messages)));
            }
        }
        /// <summary>
        /// Chaining to the public constructor creates the validation list before the number and
        /// description are set; the instance then adds itself to Errors.
        /// </summary>
        private Error(int number, string description) : this()
        {
            Number = number;
            Description = description;
            Errors.Add(this);
        }

        /// <summary>
        /// Defaults to number 0 with an empty list; object initializers that use this constructor
        /// overwrite the fields, and the instance is not added to Errors.
        /// </summary>
        public Error()
        {
            ValidationErrors = new List<ValidationError>();
            Number = 0;
            Description = "";
        }
        /// <summary>
        /// Turns each ValidationResult into one message per member name and groups the messages by
        /// field in first-seen order. Results {Required: [Email]} and {Too short: [Email,
        /// Password]} give Email [Required, Too short] and Password [Too short]. A result without
        /// member names adds nothing.
        /// </summary>
        public static Error GetValidationError(IEnumerable<ValidationResult> validationErrors)
        {
            // Here ValidationError is the static Error field with number 4; new ValidationError in
            // the query below names the class.
            var e = new Error { Number = ValidationError.Number, Description = ValidationError.Description };
            var errors = validationErrors.SelectMany(v => v.MemberNames, (v, vf) => new { field = vf, error = v.ErrorMessage });

            var valErrors = from de in errors
                            group de by de.field into dg
                            select new ValidationError
                            {
                                FieldName = dg.Key,
                                Messages = dg.Select(x => x.error).ToList()
                            };
            // ToList runs the grouping now, so later reads see a fixed list.
            e.ValidationErrors = valErrors.ToList();
            return e;
        }


        /// <summary>
        /// Keeps number 27 but uses the caller's message; it still equals UserCantMakeReservation
        /// because only Number is compared.
        /// </summary>
        public static Error GetUserCantMakeReservation(string Message)
        {
            return new Error { Number = UserCantMakeReservation.Number, Description = Message };
        }


        /// <summary>
        /// The copy gets its own validation list, but the ValidationError entries inside it are the
        /// same objects as in the source.
        /// </summary>
        public Error Clone()
        {
            return new Error
            {
                Number = this.Number,
                Description = this.Description,
                ValidationErrors = this.ValidationErrors.ToList<ValidationError>()
            };
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            Error p = obj as Error;
            // The cast to object makes this a reference null check instead of a call to the
            // overloaded operator.
            if ((object)p == null)
                return false;

            return (p.Number == this.Number);
        }

        public bool Equals(Error p)
        {
            if ((object)p == null)
            {
                return false;
            }
            return (p.Number == this.Number);
        }

        /// <summary>
        /// Hashes Number alone to stay consistent with Equals, so equal errors give equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Number.GetHashCode();
        }

        public static bool operator ==(Error a, Error b)
        {
            // ReferenceEquals covers the same instance and the both-null case. The object casts
            // below keep the null checks from calling this operator again, which would recurse.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Number == b.Number;
        }

        public static bool operator !=(Error a, Error b)
        {
            return !(a == b);
        }

    }
}
