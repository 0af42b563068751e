/*
 * Wraps one customer's profile in a cacheable response: contact details, a subscription flag, a
 * birthday split into parts and a payment source.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class CustomerInfoResponse : CacheableResponseBase
    {
        public CustomerInfo Customer { get; set; }
    }

    public class CustomerInfo
    {
        public String EmailAddress { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }
        public String PostalCode { get; set; }
        public Boolean Subscribed { get; set; }
        public String Phone { get; set; }
        public Birthday Birthday { get; set; }
        public PaymentSource PaymentSource { get; set; }
    }

    public class Birthday
    {
        /// <summary>
        /// Month and day are bytes and the year an Int16; nothing here checks their ranges.
        /// </summary>
        public Byte Month { get; set; }
        public Byte Day { get; set; }
        public Int16 Year { get; set; }
    }
}
