/*
 * Holds a list of account transactions whose read-only properties turn raw amounts, type and
 * optional fields into display text and visibility flags.
 */
using System;
using System.Collections.ObjectModel;

namespace MibeTec.Model
{
    public class TransactionsModel : ModelBase
    {
        public ObservableCollection<TransactionsDetailModel> Transactions { get; set; } = new ObservableCollection<TransactionsDetailModel>();
    }
    public class TransactionsDetailModel
    {
        public decimal Amount { get; set; }
        public decimal TipAmount { get; set; }
        /// <summary>
        /// Under US currency formatting: Amount 0 with Tip 3 gives "$3.00 Tip"; Amount 20 with no
        /// tip gives "$20.00"; Amount 20 with Tip 3 gives "$20.00 + 3.00 Tip", with the tip written
        /// without a currency symbol.
        /// </summary>
        public string AmountDisplay
        {
            get
            {
                return (Amount == 0.0m ? TipAmount.ToString("c") + " Tip" : (
                    TipAmount == 0.0m ? Amount.ToString("c") : 
                    Amount.ToString("c") + " + " + TipAmount.ToString("0.00") + " Tip"));
            }
        }

        public string Description { get; set; } = "";

        public string Notes { get; set; } = "";
        public string Message { get; set; } = "";

        public DateTime TransactionDate { get; set; }

        public string Type { get; set; }

        public string CollectedBy { get; set; } = "";
        public string GiftBuddy { get; set; }
        public bool GiftVisible { get { return !String.IsNullOrEmpty(GiftBuddy); } }
        public bool DescriptionVisible { get { return !String.IsNullOrEmpty(Description); } }
        /// <summary>
        /// Only a Type of exactly "Gift Received" gives "From:"; every other type, null included,
        /// gives "To:".
        /// </summary>
        public string FromTo { get { return Type == "Gift Received" ? "From:" : "To:"; } }

        public bool CollectedByVisible { get { return !String.IsNullOrEmpty(CollectedBy); } }
    }
}
