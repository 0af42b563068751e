/*
 * Returns the id assigned to a registered device, plus the inherited error.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class DeviceRegisterResponse : ResponseBase
    {
        public Int32 DeviceId { get; set; }
    }

}
