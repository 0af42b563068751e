/*
 * Bit flags for card kinds that can be combined, so Visa|AMEX is 0x05.
 */
using System;

namespace MibeTec.Model
{
    [Flags]
    public enum CardTypes
    {
        None = 0,
        Visa = 0x01,
        MasterCard = 0x02,
        AMEX = 0x04,
        Discover = 0x08
    }
}
