/*
 * Request sending the add-on products chosen for one reservation; Products starts empty rather
 * than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class AddOnUpdateRequest : RequestBase
    {
        public int ReservationId { get; set; }

        public List<AddOnProduct> Products { get; set; } = new List<AddOnProduct>();

    }
}
