/*
 * Models payment sources as a typed hierarchy. PaymentSource holds only the SourceType,
 * PaymentSource<T> adds typed details, and PaymentSourceCreditCard sets its Type on construction.
 * The reload response lists sources, starting empty.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class ReloadPaymentSourcesResponse : CacheableResponseBase
    {
        public List<PaymentSource> PaymentSources { get; set; } = new List<PaymentSource>();
    }

    public class PaymentSource
    {
        public SourceType Type { get; set; }
    }

    public class PaymentSourceInfo
    {
    }


    /// <summary>
    /// The constraint limits T to PaymentSourceInfo or its subclasses, such as the credit card
    /// details.
    /// </summary>
    public class PaymentSource<T> : PaymentSource
    where T : PaymentSourceInfo
    {
        public virtual T SourceInfo { get; set; }
    }


    public class PaymentSourceBase : PaymentSource<PaymentSourceInfo>
    {
    }

    public class PaymentSourceCreditCard : PaymentSource<PaymentSourceCreditCardInfo>
    {
        public PaymentSourceCreditCard()
        {
            // Setting Type here keeps the source kind in step with the subclass, so callers need
            // not set it.
            this.Type = SourceType.CreditCard;
        }
    }

    public class PaymentSourceCreditCardInfo : PaymentSourceInfo
    {
        public String MaskedFirstLastFour { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }
        /// <summary>
        /// This Type is the card brand (CreditCardType), separate from the outer SourceType.
        /// </summary>
        public CreditCardType Type { get; set; }
        public Int32 ExpMonth { get; set; }
        public Int32 ExpYear { get; set; }
        public Int32 Id { get; set; }
        public String PostalCode { get; set; }
    }
}
