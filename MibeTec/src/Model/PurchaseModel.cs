/*
 * Holds a list of past purchases for display. Each entry carries raw amounts, a date and the
 * collector, plus two read-only strings that format them for a list row.
 */
using System;
using System.Collections.ObjectModel;

namespace MibeTec.Model
{
    public class PurchaseModel : ModelBase
    {
        /// <summary>
        /// ObservableCollection notifies bound lists as purchases are added or removed.
        /// </summary>
        public ObservableCollection<PurchaseProductModel> Purchases { get; set; } = new ObservableCollection<PurchaseProductModel>();

    }

    public class PurchaseProductModel
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }

        public decimal TipAmount { get; set; }

        public DateTime TransactionDate { get; set; }

        public string Notes { get; set; } = "";

        public string CollectedBy { get; set; }
        public string Header
        {
            // The "g" format gives the short date and short time of the current culture, placed
            // directly after "Purchase:" with no space.
            get { return String.Format("Purchase:{0:g}", this.TransactionDate); }
        }

        public string Text
        {
            get
            {
                // Amounts use the current culture's currency format. A null CollectedBy prints as
                // nothing after "By: ".
                return string.Format("Amt: {0:c} Tip: {1:c} By: {2}",
                    this.Amount, this.TipAmount, this.CollectedBy);
            }
        }
    }

}
