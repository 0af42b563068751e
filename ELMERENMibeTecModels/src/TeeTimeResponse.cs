/*
 * Shapes a tee time returned by search: when it is, which course, a group size as text and the
 * prices valid for it. Each price has a column id and name, an effective price and an
 * OriginalPrice that may be null.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class SearchTeeTime
    {
        public DateTime TeeDateTime { get; set; }
        public String TeeTimeId { get; set; }
        public Int32 CourseId { get; set; }
        public String CourseName { get; set; }
        public List<SearchTeeTimePrice> ValidPrices { get; set; }
        public String GroupSize { get; set; }
    }

    public class SearchTeeTimePrice
    {
        public String PriceColumnId { get; set; }
        public String PriceColumnName { get; set; }
        public Decimal EffectivePrice { get; set; }
        public Decimal? OriginalPrice { get; set; }
    }
}
