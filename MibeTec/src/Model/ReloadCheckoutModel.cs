/*
 * Builds the checkout summary for a pending reload order from one server response. UpdateModel
 * rebuilds both observable lists, then derives the total charge, the masked card text and the
 * promo display flags from the same response. TotalAmount depends on Adjustments being fully
 * refilled first, so UpdateModel's steps must keep their order. The remaining properties only
 * store a value and raise change notification when it differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELMEREN.MibeTec.Models;
using System.Collections.ObjectModel;

namespace MibeTec.Model
{
    /// <summary>
    /// Checkout summary for a reload: charges and discounts in Adjustments, balance credits in
    /// MibeTecAmounts.
    /// </summary>
    public class ReloadCheckoutModel : ModelBase
    {
        private string _CurrentCard;
        public string CurrentCard
        {
            get { return _CurrentCard; }
            set
            {
                if (_CurrentCard != value)
                {
                    _CurrentCard = value;
                    OnPropertyChanged("CurrentCard");
                }
            }
        }
        /// <summary>
        /// The amount loaded onto the balance, charged before adjustments.
        /// </summary>
        private decimal _ReloadAmount;
        public decimal ReloadAmount
        {
            get { return _ReloadAmount; }
            set
            {
                if (_ReloadAmount != value)
                {
                    _ReloadAmount = value;
                    OnPropertyChanged("ReloadAmount");
                }
            }
        }
        /// <summary>
        /// Charge lines: promo code adjustments, then display group adjustments, summed into
        /// TotalAmount.
        /// </summary>
        public ObservableCollection<OrderAdjustments> Adjustments { get; set; } = new ObservableCollection<OrderAdjustments>();
        /// <summary>
        /// Balance lines, starting with "Reload Amount" and ending with "New Balance", with any
        /// bonuses between.
        /// </summary>
        public ObservableCollection<OrderAdjustments> MibeTecAmounts { get; set; } = new ObservableCollection<OrderAdjustments>();
        private decimal _NewBalance;
        public decimal NewBalance
        {
            get { return _NewBalance; }
            set
            {
                if (_NewBalance != value)
                {
                    _NewBalance = value;
                    OnPropertyChanged("NewBalance");
                }
            }
        }
        private decimal _TotalAmount;
        public decimal TotalAmount
        {
            get { return _TotalAmount; }
            set
            {
                if (_TotalAmount != value)
                {
                    _TotalAmount = value;
                    OnPropertyChanged("TotalAmount");
                }
            }
        }

        private bool _HasAdjustments;
        public bool HasAdjustments
        {
            get { return _HasAdjustments; }
            set
            {
                if (_HasAdjustments != value)
                {
                    _HasAdjustments = value;
                    OnPropertyChanged("HasAdjustments");
                }
            }
        }
        private string _CreditCard;

        public string CreditCard
        {
            get { return _CreditCard; }
            set
            {
                if (_CreditCard != value)
                {
                    _CreditCard = value;
                    OnPropertyChanged("CreditCard");
                }
            }
        }

        private OrderPromos _SelectedPromo;

        public OrderPromos SelectedPromo
        {
            get { return _SelectedPromo; }
            set
            {
                if (_SelectedPromo != value)
                {
                    _SelectedPromo = value;
                    OnPropertyChanged("SelectedPromo");
                }
            }
        }

        private bool _ShowPromo;

        public bool ShowPromo
        {
            get { return _ShowPromo; }
            set
            {
                if (_ShowPromo != value)
                {
                    _ShowPromo = value;
                    OnPropertyChanged("ShowPromo");
                }
            }
        }

        private bool _ShowPromoButton;

        public bool ShowPromoButton
        {
            get { return _ShowPromoButton; }
            set
            {
                if (_ShowPromoButton != value)
                {
                    _ShowPromoButton = value;
                    OnPropertyChanged("ShowPromoButton");
                }
            }
        }

        private bool _ShowSelectedPromo;

        public bool ShowSelectedPromo
        {
            get { return _ShowSelectedPromo; }
            set
            {
                if (_ShowSelectedPromo != value)
                {
                    _ShowSelectedPromo = value;
                    OnPropertyChanged("ShowSelectedPromo");
                }
            }
        }


        /// <summary>
        /// Each call clears and refills both lists, so lines from an earlier response do not
        /// remain.
        /// </summary>
        public void UpdateModel(PendingReloadOrderResponse result)
        {
            ReloadAmount = result.ReloadAmount;
            Adjustments.Clear();
            // Promo codes with no effect on the charge (TotalAmount 0) are left out of the charge
            // lines.
            foreach (var pc in result.AdjustmentsByPromoCode.Where(a => a.TotalAmount != 0))
            {
                Adjustments.Add(new OrderAdjustments { Name = pc.PromoCodeCode, Amount = pc.TotalAmount });
            }
            foreach (var ad in result.AdjustmentsByDisplayGroup)
            {
                Adjustments.Add(new OrderAdjustments { Name = ad.Name, Amount = ad.Amount });
            }

            MibeTecAmounts.Clear();
            MibeTecAmounts.Add(new OrderAdjustments { Name = "Reload Amount", Amount = result.ReloadAmount });
            // Bonus lines appear only when the bonus is positive, so a zero bonus adds no line.
            if (result.ReloadBonus > 0)
            {
                MibeTecAmounts.Add(new OrderAdjustments { Name = "Reload Bonus", Amount = result.ReloadBonus });
            }
            if (result.InitialBonusAmount > 0)
            {
                MibeTecAmounts.Add(new OrderAdjustments { Name = "Initial Load Bonus", Amount = result.InitialBonusAmount });
            }
            // Promo codes that add balance appear here whenever that bonus is nonzero, listed
            // under the code's text.
            foreach (var pc in result.AdjustmentsByPromoCode.Where(a => a.MibeTecBonusAmount != 0))
            {
                MibeTecAmounts.Add(new OrderAdjustments { Name = pc.PromoCodeCode, Amount = pc.MibeTecBonusAmount });
            }
            MibeTecAmounts.Add(new OrderAdjustments { Name = "New Balance", Amount = result.NewBalance });
            // Computed after both loops so it reflects promo and display group lines together.
            HasAdjustments = Adjustments.Count > 0;
            OnPropertyChanged("Adjustments");

            NewBalance = result.NewBalance;
            // A payment source that is not a credit card, or that lacks a masked number, shows an
            // empty string rather than null.
            CreditCard = ((result.PaymentSource as PaymentSourceCreditCard)?.SourceInfo?.MaskedFirstLastFour) ?? "";
            // The response's promo list is replaced with an empty one when null, so the Count
            // checks below can run.
            result.PromoCodes = result.PromoCodes ?? new List<PromoCodeData>();
            // Reload 50 with adjustments of -5 and 2 gives a total of 47.
            TotalAmount = result.ReloadAmount + Adjustments.Sum(a => a.Amount);
            ShowPromo = result.PromoCodes.Count > 0;
            // The promo button appears only when codes exist and no customer promo has a null
            // reward program id; such a promo is shown as the selected one instead.
            ShowPromoButton = result.PromoCodes.Count > 0 && result.PromoCodeCustomers.Count(pc => pc.PromoCodeRewardProgramId == null) == 0;
            if (result.PromoCodeCustomers.Any(p => p.PromoCodeRewardProgramId == null))
            {
                ShowSelectedPromo = true;
                // Takes the first customer promo with no reward program id, copied as id, code and
                // description.
                SelectedPromo = result.PromoCodeCustomers.Where(pcc => pcc.PromoCodeRewardProgramId == null).Select(pcc => new OrderPromos { Id = pcc.Id, PromoCode = pcc.PromoCodeCode, Description = pcc.PromoCodeDescription}).FirstOrDefault();
            }
            else
            {
                ShowSelectedPromo = false;
                SelectedPromo = null;
            }
        }
    }

    /// <summary>
    /// One named line of a reload order; the same shape as a tee time adjustment.
    /// </summary>
    public class OrderAdjustments : TeeTimeAdjustments
    {
    }
}
