/*
 * Carries a finished payment's figures for display; none of its properties raise change events,
 * and Total is summed from the amount due and the tip on each read.
 */
using System;

namespace MibeTec.Model
{
    public class ConfirmationModel : ModelBase
    {
        public DateTime CompleteDate { get; set; }
        public decimal AmountDue { get; set; }
        public decimal TipAmount { get; set; }
        public string CollectedBy { get; set; }
        public decimal Total { get { return AmountDue + TipAmount; } }
    }
}
