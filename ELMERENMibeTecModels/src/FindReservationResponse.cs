/*
 * Describes a checked-out reservation: course, tee time, players, amounts split into online and
 * at-course portions, and breakdowns of adjustments, add-ons, merchant charges, reward programs
 * and start times. ReservationInfoResponse adds nothing to CheckoutResponse, so both carry the
 * same fields.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class ReservationInfoResponse : CheckoutResponse
    {
    }

    public class CheckoutResponse : ResponseBase
    {
        public String CourseName { get; set; }
        public DateTime TeeTimeTeeDateTime { get; set; }
        public String TeeTimeDescription { get; set; }
        public List<String> Amenities { get; set; }
        public Int32 Id { get; set; }
        public Int32 NumberOfPlayers { get; set; }
        public Decimal TotalAmount { get; set; }
        public decimal GreensFeeAmount { get; set; }
        public Decimal EffectiveGreensFeeAmount { get; set; }
        public Decimal AmountDueOnline { get; set; }
        public Decimal AmountDueAtCourse { get; set; }
        public List<AdjustmentData> AdjustmentsByDisplayGroup { get; set; }
        public List<PromoCodeAdjustment> AdjustmentsByPromoCode { get; set; }
        public List<AddOnAdjustment> AddOnAdjustmentsWithBreakout { get; set; }
        /// <summary>
        /// Three merchant lists share one type, each entry a statement name with an amount: a
        /// general list, one for card charges and one for MibeTec charges.
        /// </summary>
        public List<TeeTimesMerchantAdjustment> MerchantAdjustments { get; set; }
        public List<TeeTimesMerchantAdjustment> CreditCardMerchantAdjustments { get; set; }
        public List<TeeTimesMerchantAdjustment> MibeTecMerchantAdjustments { get; set; }
        public List<ReservationRewardProgram> RewardPrograms { get; set; }
        public List<StartTime> StartTimes { get; set; }
    }

    /// <summary>
    /// An amount together with the name it appears under on a statement.
    /// </summary>
    public class TeeTimesMerchantAdjustment
    {
        public string NameOnStatement { get; set; }
        public decimal Amount { get; set; }
    }

    public class ReservationRewardProgram
    {
        public string Name { get; set; }
        /// <summary>
        /// Reward balances and transaction amounts are whole numbers (int), unlike the decimal
        /// money fields.
        /// </summary>
        public int Balance { get; set; }
        public List<RewardTransaction> RewardTransactions { get; set; }
    }

    public class RewardTransaction
    {
        public DateTime TransactionDate { get; set; }
        public int Amount { get; set; }
        public string Description { get; set; }
    }
}
