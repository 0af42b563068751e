/*
 * Bit flags for party sizes; values combine by OR, and None sets no bits.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    [Flags]
    public enum TeeTimeAllowedSizes
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 4,
        Four = 8,
        Group = 16
        
    
    }
}
