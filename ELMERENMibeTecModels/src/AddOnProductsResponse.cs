/*
 * Response listing add-on products; Products starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class AddOnProductsResponse : ResponseBase
    {
        public List<AddOnProduct> Products { get; set; } = new List<AddOnProduct>();
    }
}
