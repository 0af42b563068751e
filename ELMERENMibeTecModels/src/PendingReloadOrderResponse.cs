/*
 * Describes a pending reload order before confirmation: order id, reload amount, bonus amounts,
 * resulting balance, chosen payment source, adjustment breakdowns and promo codes. Its list fields
 * are null unless set.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class PendingReloadOrderResponse : ResponseBase
    {
        public Int32 OrderId { get; set; }
        public Decimal ReloadAmount { get; set; }
        public Decimal ReloadBonus { get; set; }
        public Decimal InitialBonusAmount { get; set; }
        public Decimal NewBalance { get; set; }
        public PaymentSource PaymentSource { get; set; }
        public List<AdjustmentData> AdjustmentsByDisplayGroup { get; set; }
        public List<PromoCodeAdjustment> AdjustmentsByPromoCode { get; set; }
        public List<PromoCodeCustomerData> PromoCodeCustomers { get; set; }
        public List<PromoCodeData> PromoCodes { get; set; }

    }
}
