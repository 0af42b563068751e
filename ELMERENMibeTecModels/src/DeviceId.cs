/*
 * Plain mutable holder for a device identifier string that satisfies the IDeviceId contract.
 */
using System;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class DeviceId : IDeviceId
    {
        public String Id { get; set; }
    }
}
