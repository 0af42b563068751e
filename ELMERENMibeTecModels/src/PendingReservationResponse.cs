/*
 * Describes a reservation held pending payment: course and tee time, players, totals split between
 * online and at-course amounts, whether a card is required, promo codes, adjustments, the payment
 * source, redeemable reward programs, start times, accepted card types, a confirmation flag and
 * add-on products. The helper types below are shared with the checkout and reload-order models.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class PendingReservationResponse : ResponseBase
    {
        public Int32 ReservationId { get; set; }
        public String CourseName { get; set; }
        public String TeeTimeDescription { get; set; }
        public DateTime TeeTimeTeeDateTime { get; set; }
        public List<String> Amenities { get; set; }
        public Int32 NumberOfPlayers { get; set; }
        public Decimal TotalAmount { get; set; }
        public decimal GreensFeeAmount { get; set; }
        public decimal GreensFeeAmoutPerPlayer { get; set; }
        public Decimal AmountDueOnline { get; set; }
        public Decimal AmountDueAtCourse { get; set; }
        public Boolean CreditCardRequired { get; set; }
        public List<PromoCodeCustomerData> PromoCodeCustomers { get; set; }
        public List<PromoCodeData> PromoCodes { get; set; }
        public List<AdjustmentData> AdjustmentsByDisplayGroup { get; set; }
        public List<PromoCodeAdjustment> AdjustmentsByPromoCode { get; set; }
        public PaymentSource PaymentSource { get; set; }
        public List<RewardProgramRedeem> RewardPrograms { get; set; }
        public List<StartTime> StartTimes { get; set; }
        /// <summary>
        /// A single CreditCardType value rather than a list of types.
        /// </summary>
        public CreditCardType ValidCreditCardTypes { get; set; }
        public Boolean TeeTimePolicyRequiresConfirmation { get; set; }
        public List<AddOnAdjustment> AddOnAdjustmentsWithBreakout { get; set; }
        public List<AddOnProduct> Products { get; set; }
        
    }

    public class PromoCodeData
    {
        public Int32 Id { get; set; }
        /// <summary>
        /// IsDisplayable flags whether the code may be shown; Code is the value, and Name and
        /// Description are its text.
        /// </summary>
        public Boolean IsDisplayable { get; set; }
        public String Code { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
      
    }

    public class PromoCodeCustomerData
    {
        public Int32 Id { get; set; }
        /// <summary>
        /// Nullable: no value means no reward program id is attached.
        /// </summary>
        public Int32? PromoCodeRewardProgramId { get; set; }
        public String PromoCodeCode { get; set; }
        public String PromoCodeDescription { get; set; }
    }

    public class AdjustmentData
    {
        public String Name { get; set; }
        public decimal Amount { get; set; }
    }

    public class PromoCodeAdjustment
    {
        public string DisplayName { get; set; }
        public string PromoCodeCode { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal MibeTecBonusAmount { get; set; }
    }

    /// <summary>
    /// A reward program the customer could redeem from, with its integer balance and the promotions
    /// it offers.
    /// </summary>
    public class RewardProgramRedeem
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public Int32 Balance { get; set; }
        public List<RewardPromoRedeem> Promotions { get; set; }
    }

    public class RewardPromoRedeem
    {
        public Int32 Id { get; set; }
        public String Code { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        /// <summary>
        /// Cost is an integer, like the program Balance, not a decimal money amount.
        /// </summary>
        public Int32 Cost { get; set; }
    }

    public class AddOnAdjustment
    {
        /// <summary>
        /// One add-on line: a name, its decimal total and a breakout text.
        /// </summary>
        public string Name { get; set; }
        public decimal Total { get; set; }
        public string BreakOut { get; set; }
    }

    public class AddOnProduct
    {
        
        public Int32 ProductId { get; set; }
        public String ProductName { get; set; }
        public String ProductDescription { get; set; }
        /// <summary>
        /// DisplayPrice and DisplayOriginalPrice are ready-to-show text; EffectivePrice is the
        /// numeric price.
        /// </summary>
        public String DisplayPrice { get; set; }
        public Decimal EffectivePrice { get; set; }
        public String DisplayOriginalPrice { get; set; }
        public String ProductImagePath { get; set; }
        public Int32 Quantity { get; set; }
        /// <summary>
        /// MinQuantity starts at 1, while Quantity and MaxQuantity start at 0 until set.
        /// </summary>
        public Int32 MinQuantity { get; set; } = 1;
        public Boolean Selected { get; set; }
        public Int32 MaxQuantity { get; set; }
        public String Message { get; set; }
    }
}
