/*
 * Contract for any object carrying a readable and writable device identifier string.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public interface IDeviceId
    {
        String Id { get; set; }
    }
}
