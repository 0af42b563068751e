/*
 * Bit flags, so one value can combine several card brands.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    [Flags]
    public enum CreditCardType
    {
        Visa = 1 ,
        MasterCard = 2 ,
        AMEX =4 ,
        Discover = 8

    }
}
