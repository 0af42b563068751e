/*
 * Holds the checkout screen state for a pending tee-time reservation. UpdateModel copies a
 * pending-reservation response and a balance response into the bound properties. It refills the
 * amenity, adjustment and start-time lists and derives the promo, reward and payment flags. The
 * payment choice is a single flag read two ways, as UsingMibeTec and UsingCreditCard; CanReserve,
 * HasEnoughMibeTec and MibeTecAllowed are computed from that flag, the balance and
 * AmountDueOnline, and the setters of those inputs announce the derived names. The
 * policy-confirmation default is applied only on the first UpdateModel call, so a later refresh
 * keeps the user's choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace MibeTec.Model
{
	public class TeeTimeCheckoutModel : ModelBase
	{
        /// <summary>
        /// Records that the confirmation default has been applied once; later UpdateModel calls
        /// leave TeeTimePolicyConfirmed as the user set it.
        /// </summary>
        bool PolicySet = false;
        bool _TeeTimePolicyConfirmed;

        /// <summary>
        /// Backing field for both UsingMibeTec and UsingCreditCard; true means stored balance is
        /// the payment, false means card.
        /// </summary>
        bool _UsingMibeTec;
        decimal _MibeTecBalance;
        bool _TeeTimePolicyRequiresConfirmation;
        bool _CreditCardRequired;
        string _CurrentCard;
        string _CourseName;
        string _TeeTimeDescription;
        DateTime _TeeDateTime;
        string _TeeDateTimeFull;
        string _TeeDateTimeDate;
        int _NumberOfPlayers;
        decimal _TotalAmount;
        decimal _GreensFeeAmount;
        decimal _GreensFeeAmountPerPlayer;
        decimal _AmountDueOnline;
        decimal _AmountDueAtCourse;
        bool _HasAmenities;
        bool _HasAdjustments;
        string _CreditCard;
        /// <summary>
        /// Both hold the first applied entry of their kind from the response, or null when there is
        /// none.
        /// </summary>
        TeeTimePromos _SelectedPromo;
        TeeTimePromos _SelectedReward;
        bool _HasSingleTime;
        bool _HasMultipleTimes;
        bool _ShowPromo;
        bool _ShowPromoButton;
        bool _ShowRewards;
        bool _ShowRewardsButton;
        bool _ShowSelectedPromo;
        bool _ShowSelectedReward;

        /// <summary>
        /// Clears and refills the collections in place instead of replacing them, so bound lists
        /// stay attached. AmountDueOnline is set before UsingMibeTec because MibeTecAllowed reads
        /// it.
        /// </summary>
        public void UpdateModel(ELMEREN.MibeTec.Models.PendingReservationResponse result, ELMEREN.MibeTec.Models.MibeTecBalanceResponse gcBal)
        {
            // Setting TeeDateTime also fills the two formatted date strings through its setter.
            this.NumberOfPlayers = result.NumberOfPlayers;
            this.TeeDateTime = result.TeeTimeTeeDateTime;
            Amenities.Clear();
            foreach (var amenity in result.Amenities)
            {
                Amenities.Add(new TeeTimeAmenity { Description = amenity });
            }
            // This notice is for the Amenities property itself, on top of the per-item notices the
            // collection raises while it is refilled.
            OnPropertyChanged("Amenities");
            // The flag is derived after the refill, so it reflects this response only.
            this.HasAmenities = Amenities.Count > 0;

            Adjustments.Clear();
                // Adjustments come from three sources, in this order: display groups by name,
                // promo codes named by their code with the total amount, and add-ons with breakout
                // using their total. The list shows them in that order.
                foreach (var adjustment in result.AdjustmentsByDisplayGroup)
                {
                    Adjustments.Add(new TeeTimeAdjustments { Name = adjustment.Name, Amount = adjustment.Amount });
                }
                foreach (var adjustment in result.AdjustmentsByPromoCode)
                {
                    Adjustments.Add(new TeeTimeAdjustments { Name = adjustment.PromoCodeCode, Amount = adjustment.TotalAmount });
                }
                foreach (var adjustment in result.AddOnAdjustmentsWithBreakout)
                {
                    Adjustments.Add(new TeeTimeAdjustments { Name = adjustment.Name, Amount = adjustment.Total });
                }
            this.HasAdjustments = Adjustments.Count > 0;
            OnPropertyChanged("Adjustments");


            GreensFeeAmount = result.GreensFeeAmount;
            GreensFeeAmountPerPlayer = result.GreensFeeAmoutPerPlayer;
            // Each start time becomes one row with its player count and time.
            StartTimes.Clear();
            foreach (var startTime in result.StartTimes)
            {
                StartTimes.Add(new TeeTimeStartTime {
                    PlayerCount = startTime.Players,
                    StartTime = startTime.Time
                });
            }
            OnPropertyChanged("StartTimes");

            // Zero start times leave both flags false, one sets only HasSingleTime, and two or
            // more set only HasMultipleTimes.
            this.HasSingleTime = StartTimes.Count == 1;
            this.CreditCardRequired = result.CreditCardRequired;
            this.HasMultipleTimes = StartTimes.Count > 1;
            this.AmountDueAtCourse = result.AmountDueAtCourse;
            this.AmountDueOnline = result.AmountDueOnline;
            // Stored balance is chosen by default whenever it is allowed and positive, even if it
            // falls short. For example, with the feature enabled, 40.00 due online and a 25.00
            // balance, UsingMibeTec becomes true, HasEnoughMibeTec false and CanReserve false
            // until the user switches to card.
            this.UsingMibeTec = MibeTecAllowed && gcBal.Balances.TotalBalance > 0.00M;
            // The balance is set after the flag, and its setter re-announces HasEnoughMibeTec,
            // NotEnoughMibeTec and CanReserve with the new amount.
            this.MibeTecBalance = gcBal.Balances.TotalBalance;
            this.CourseName = result.CourseName;
            // The "as" cast yields null for any payment source that is not a card, so such
            // sources, or a card without source info, show "".
            CreditCard = (result.PaymentSource as ELMEREN.MibeTec.Models.PaymentSourceCreditCard)?.SourceInfo?.MaskedFirstLastFour ?? "";
            TeeTimeDescription = result.TeeTimeDescription;
            // A null promo list is replaced with an empty one and written back onto the response,
            // so the counts below can be read.
            result.PromoCodes = result.PromoCodes ?? new List<ELMEREN.MibeTec.Models.PromoCodeData>();
            TotalAmount = result.TotalAmount;
            ShowPromo = result.PromoCodes.Count > 0;
            // The promo button shows only when codes exist and no promo without a reward-program
            // id is already applied. For example, two codes with one applied promo give ShowPromo
            // true and ShowPromoButton false.
            ShowPromoButton = result.PromoCodes.Count > 0 && result.PromoCodeCustomers.Count(pc => !pc.PromoCodeRewardProgramId.HasValue) == 0;
            ShowRewards = result.RewardPrograms.Count > 0;
            // Same rule for rewards: applied entries that carry a reward-program id hide the
            // button.
            ShowRewardsButton = result.RewardPrograms.Count > 0 && result.PromoCodeCustomers.Count(pc => pc.PromoCodeRewardProgramId.HasValue) == 0;
            // Applied entries without a reward-program id count as promos and those with one count
            // as rewards; only the first of each kind is kept for display.
            if (result.PromoCodeCustomers.Any(p => !p.PromoCodeRewardProgramId.HasValue))
            {
                ShowSelectedPromo = true;
                SelectedPromo = result.PromoCodeCustomers.Where(pcc => !pcc.PromoCodeRewardProgramId.HasValue).Select(pcc => new TeeTimePromos { Id = pcc.Id, PromoCode = pcc.PromoCodeCode, Description = pcc.PromoCodeDescription }).FirstOrDefault();
            }
            else
            {
                ShowSelectedPromo = false;
                SelectedPromo = null;
            }
            if (result.PromoCodeCustomers.Any(p => p.PromoCodeRewardProgramId.HasValue))
            {
                ShowSelectedReward = true;
                SelectedReward = result.PromoCodeCustomers.Where(pcc => pcc.PromoCodeRewardProgramId.HasValue).Select(pcc => new TeeTimePromos { Id = pcc.Id, PromoCode = pcc.PromoCodeCode, Description = pcc.PromoCodeDescription }).FirstOrDefault();
            }
            else
            {
                ShowSelectedReward = false;
                SelectedReward = null;
            }

            // The requirement is refreshed on every call, but the confirmed state is seeded only
            // once.
            this.TeeTimePolicyRequiresConfirmation = result.TeeTimePolicyRequiresConfirmation;
            if (!PolicySet)
            {
                // A policy that needs confirmation starts unconfirmed; otherwise it starts as
                // already confirmed.
                this.TeeTimePolicyConfirmed = !result.TeeTimePolicyRequiresConfirmation;
                PolicySet = true;
            }
        }

        /// <summary>
        /// This is a field initializer, so the session value is read once when the model is built;
        /// later session changes are not seen by this instance.
        /// </summary>
        public bool MibeTecEnabledForReservation = Session.MySession.MibeTecEnabledForReservation;
        public ObservableCollection<TeeTimeAmenity> Amenities { get; set; } = new ObservableCollection<TeeTimeAmenity>();
        public ObservableCollection<TeeTimeAdjustments> Adjustments { get; set; } = new ObservableCollection<TeeTimeAdjustments>();
        public ObservableCollection<TeeTimeStartTime> StartTimes { get; set; } = new ObservableCollection<TeeTimeStartTime>();

        /// <summary>
        /// Read from the session on every access rather than stored.
        /// </summary>
        public string MibeTecName
        {
            get { return Session.MySession.MibeTecDisplayName; }
        }

        public string MibeTecInsuffientMessage
        {
            // Built from the current display name on each read.
            get { return "Insuffient " + MibeTecName + " Balance. Use Credit Card or Reload"; }
        }

        /// <summary>
        /// Stored balance is allowed only when the feature is enabled and something is due online;
        /// an amount due of 0 gives false. The empty setter lets two-way bindings assign without
        /// effect.
        /// </summary>
        public bool MibeTecAllowed
        {
            get { return this.MibeTecEnabledForReservation && this.AmountDueOnline > 0; }
            set { }
        }

        /// <summary>
        /// Card payment always allows reserving. In the other branch UsingMibeTec is already true,
        /// because the two names share one flag, so the result there equals HasEnoughMibeTec.
        /// Policy confirmation and CreditCardRequired are not part of this check.
        /// </summary>
        public bool CanReserve
        {
            get
            {
                bool result;
                if (this.UsingCreditCard)
                    result = true;
                else
                    result = this.UsingMibeTec && this.HasEnoughMibeTec;
                return result;
            }
            set { }
        }

		public bool TeeTimePolicyConfirmed
		{
			get { return _TeeTimePolicyConfirmed; }
			set
			{
				if (_TeeTimePolicyConfirmed != value)
				{
					_TeeTimePolicyConfirmed = value;
					OnPropertyChanged("TeeTimePolicyConfirmed");
				}
			}
		}

		/// <summary>
		/// Both names for the shared flag are announced, along with every value computed from it,
		/// so bound toggles and the reserve button stay in step.
		/// </summary>
		public bool UsingMibeTec
        {
            get { return _UsingMibeTec; }
            set
            {
                if (_UsingMibeTec != value)
                {
                    _UsingMibeTec = value;
                    OnPropertyChanged("UsingMibeTec");
                    OnPropertyChanged("UsingCreditCard");
                    OnPropertyChanged("CanReserve");
                    OnPropertyChanged("HasEnoughMibeTec");
                    OnPropertyChanged("NotEnoughMibeTec");
                }
            }
        }

        /// <summary>
        /// The balance feeds the sufficiency checks and CanReserve, so those are announced with it.
        /// </summary>
        public decimal MibeTecBalance
        {
            get { return _MibeTecBalance; }
            set
            {
                if (_MibeTecBalance != value)
                {
                    _MibeTecBalance = value;
                    OnPropertyChanged("MibeTecBalance");
                    OnPropertyChanged("HasEnoughMibeTec");
                    OnPropertyChanged("NotEnoughMibeTec");
                    OnPropertyChanged("CanReserve");
                }
            }
        }

        public bool HasEnoughMibeTec
        {
            // An equal amount counts as enough; a 40.00 balance against 40.00 due gives true, and
            // nothing due gives true for any balance of zero or more.
            get { return this.MibeTecBalance >= AmountDueOnline; }
            set { }
        }

        public bool NotEnoughMibeTec
        {
            get { return !this.HasEnoughMibeTec; }
            set { }
        }

        /// <summary>
        /// There is no separate field. This flips the same flag as UsingMibeTec, so setting it to
        /// true selects card payment.
        /// </summary>
        public bool UsingCreditCard
        {
            get { return !_UsingMibeTec; }
            set
            {
                // The flag is compared with the negated value. The balance checks are not
                // announced here because they do not depend on the payment choice.
                if (_UsingMibeTec != !value)
                {
                    _UsingMibeTec = !value;
                    OnPropertyChanged("UsingMibeTec");
                    OnPropertyChanged("UsingCreditCard");
                    OnPropertyChanged("CanReserve");
                }
            }
        }

        public bool TeeTimePolicyRequiresConfirmation
        {
            get { return _TeeTimePolicyRequiresConfirmation; }
            set
            {
                if (_TeeTimePolicyRequiresConfirmation != value)
                {
                    _TeeTimePolicyRequiresConfirmation = value;
                    OnPropertyChanged("TeeTimePolicyRequiresConfirmation");
                }
            }
        }

        /// <summary>
        /// Copied from the response by UpdateModel.
        /// </summary>
        public bool CreditCardRequired
        {
            get { return _CreditCardRequired; }
            set
            {
                if (_CreditCardRequired != value)
                {
                    _CreditCardRequired = value;
                    OnPropertyChanged("CreditCardRequired");
                }
            }
        }

        /// <summary>
        /// UpdateModel does not set CurrentCard; the card from the response goes to CreditCard
        /// instead.
        /// </summary>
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

        public string CourseName
        {
            get { return _CourseName; }
            set
            {
                if (_CourseName != value)
                {
                    _CourseName = value;
                    OnPropertyChanged("CourseName");
                }
            }
        }

        public string TeeTimeDescription
        {
            get { return _TeeTimeDescription; }
            set
            {
                if (_TeeTimeDescription != value)
                {
                    _TeeTimeDescription = value;
                    OnPropertyChanged("TeeTimeDescription");
                }
            }
        }

        public DateTime TeeDateTime
        {
            get { return _TeeDateTime; }
            set
            {
                if (_TeeDateTime != value)
                {
                    _TeeDateTime = value;
                    OnPropertyChanged("TeeDateTime");
                    // The display strings are refreshed through their own setters only when the
                    // time actually changed. The patterns give weekday, month abbreviation, day
                    // and year, and the full form adds hour, minutes and the AM/PM designator in
                    // the current culture.
                    TeeDateTimeFull = _TeeDateTime.ToString("ddd, MMM d, yyyy h:mm tt");
                    TeeDateTimeDate = _TeeDateTime.ToString("ddd, MMM d, yyyy");
                }
            }
        }

        public string TeeDateTimeFull
        {
            get { return _TeeDateTimeFull; }
            set
            {
                if (_TeeDateTimeFull != value)
                {
                    _TeeDateTimeFull = value;
                    OnPropertyChanged("TeeDateTimeFull");
                }
            }
        }

        public string TeeDateTimeDate
        {
            get { return _TeeDateTimeDate; }
            set
            {
                if (_TeeDateTimeDate != value)
                {
                    _TeeDateTimeDate = value;
                    OnPropertyChanged("TeeDateTimeDate");
                }
            }
        }

        public int NumberOfPlayers
        {
            get { return _NumberOfPlayers; }
            set
            {
                if (_NumberOfPlayers != value)
                {
                    _NumberOfPlayers = value;
                    OnPropertyChanged("NumberOfPlayers");
                }
            }
        }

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

        public decimal GreensFeeAmount
        {
            get { return _GreensFeeAmount; }
            set
            {
                if (_GreensFeeAmount != value)
                {
                    _GreensFeeAmount = value;
                    OnPropertyChanged("GreensFeeAmount");
                }
            }
        }

        public decimal GreensFeeAmountPerPlayer
        {
            get { return _GreensFeeAmountPerPlayer; }
            set
            {
                if (_GreensFeeAmountPerPlayer != value)
                {
                    _GreensFeeAmountPerPlayer = value;
                    OnPropertyChanged("GreensFeeAmountPerPlayer");
                }
            }
        }

        /// <summary>
        /// Set by UpdateModel before the payment flag is chosen.
        /// </summary>
        public decimal AmountDueOnline
        {
            get { return _AmountDueOnline; }
            set
            {
                if (_AmountDueOnline != value)
                {
                    _AmountDueOnline = value;
                    // AmountDueOnline feeds MibeTecAllowed and the balance checks, so those are
                    // announced as well.
                    OnPropertyChanged("AmountDueOnline");
                    OnPropertyChanged("MibeTecAllowed");
                    OnPropertyChanged("HasEnoughMibeTec");
                    OnPropertyChanged("NotEnoughMibeTec");
                    OnPropertyChanged("CanReserve");
                }
            }
        }

        public decimal AmountDueAtCourse
        {
            get { return _AmountDueAtCourse; }
            set
            {
                if (_AmountDueAtCourse != value)
                {
                    _AmountDueAtCourse = value;
                    OnPropertyChanged("AmountDueAtCourse");
                }
            }
        }

        public bool HasAmenities
        {
            get { return _HasAmenities; }
            set
            {
                if (_HasAmenities != value)
                {
                    _HasAmenities = value;
                    OnPropertyChanged("HasAmenities");
                }
            }
        }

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

        /// <summary>
        /// Holds the masked card text from the response's payment source, or "" when there is none.
        /// </summary>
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

        /// <summary>
        /// Assigned null by UpdateModel when no applied promo exists, which pairs with
        /// ShowSelectedPromo being false.
        /// </summary>
        public TeeTimePromos SelectedPromo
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
        /// <summary>
        /// Assigned null by UpdateModel when no applied reward exists, which pairs with
        /// ShowSelectedReward being false.
        /// </summary>
        public TeeTimePromos SelectedReward
        {
            get { return _SelectedReward; }
            set
            {
                if (_SelectedReward != value)
                {
                    _SelectedReward = value;
                    OnPropertyChanged("SelectedReward");
                }
            }
        }

        public bool HasSingleTime
        {
            get { return _HasSingleTime; }
            set
            {
                if (_HasSingleTime != value)
                {
                    _HasSingleTime = value;
                    OnPropertyChanged("HasSingleTime");
                }
            }
        }

        public bool HasMultipleTimes
        {
            get { return _HasMultipleTimes; }
            set
            {
                if (_HasMultipleTimes != value)
                {
                    _HasMultipleTimes = value;
                    OnPropertyChanged("HasMultipleTimes");
                }
            }
        }

        /// <summary>
        /// True when the response offers any promo codes, whether or not one is applied.
        /// </summary>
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

        /// <summary>
        /// True when the response lists any reward programs, whether or not one is applied.
        /// </summary>
        public bool ShowRewards
        {
            get { return _ShowRewards; }
            set
            {
                if (_ShowRewards != value)
                {
                    _ShowRewards = value;
                    OnPropertyChanged("ShowRewards");
                }
            }
        }
        public bool ShowRewardsButton
        {
            get { return _ShowRewardsButton; }
            set
            {
                if (_ShowRewardsButton != value)
                {
                    _ShowRewardsButton = value;
                    OnPropertyChanged("ShowRewardsButton");
                }
            }
        }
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
        public bool ShowSelectedReward
        {
            get { return _ShowSelectedReward; }
            set
            {
                if (_ShowSelectedReward != value)
                {
                    _ShowSelectedReward = value;
                    OnPropertyChanged("ShowSelectedReward");
                }
            }
        }

    }
}
