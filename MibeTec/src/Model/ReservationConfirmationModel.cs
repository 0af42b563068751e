/*
 * Holds the checkout result of a tee-time reservation in bindable form for a confirmation screen.
 * UpdateModel copies one CheckoutResponse into scalar properties, refills the observable
 * collections in place and derives the Has flags from the filled counts. Each scalar setter raises
 * a change notice only when the value differs. TextContent and EmailContent build share text from
 * CourseName and TeeDateTime on every read, so they reflect the data only after UpdateModel has
 * run.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;

namespace MibeTec.Model
{
	public class ReservationConfirmationModel : ModelBase
	{
		/// <summary>
		/// UpdateModel writes neither CurrentCard nor CreditCard; they keep whatever a caller
		/// assigns.
		/// </summary>
		private string _CurrentCard;

		/// <summary>
		/// Collections are cleared and refilled rather than replaced, so views bound to the same
		/// instances see the new items. After each refill a notice for the collection's name is
		/// raised as well. Flags such as HasAmenities are set only after their collection is
		/// filled, so they reflect the new counts.
		/// </summary>
		public void UpdateModel(CheckoutResponse result)
		{
		    this.Id = result.Id;
		    this.NumberOfPlayers = result.NumberOfPlayers;
		    this.TeeDateTime = result.TeeTimeTeeDateTime;

		    this.Amenities.Clear();
		    foreach (var amenity in result.Amenities)
		    {
		        // Each amenity string is wrapped in a TeeTimeAmenity so a list can bind to
		        // Description.
		        this.Amenities.Add(new TeeTimeAmenity { Description = amenity });
			}
		    this.OnPropertyChanged("Amenities");
		    this.HasAmenities = this.Amenities.Count > 0;

		    // Adjustments merges three sources in this order: display-group lines, then promo-code
		    // lines, then add-on lines, and the list keeps that order.
		    this.Adjustments.Clear();

		    foreach (var adjustment in result.AdjustmentsByDisplayGroup)
		    {
		        this.Adjustments.Add(new TeeTimeAdjustments { Name = adjustment.Name, Amount = adjustment.Amount });
		    }
            foreach (var adjustment in result.AdjustmentsByPromoCode)
		    {
		        // Promo-code lines are named by the promo code itself and carry its TotalAmount.
		        this.Adjustments.Add(new TeeTimeAdjustments { Name = adjustment.PromoCodeCode, Amount = adjustment.TotalAmount });
		    }
            foreach (var adjustment in result.AddOnAdjustmentsWithBreakout)
		    {
		        this.Adjustments.Add(new TeeTimeAdjustments { Name = adjustment.Name, Amount = adjustment.Total });
		    }
		    this.HasAdjustments = this.Adjustments.Count > 0;
		    this.OnPropertyChanged("Adjustments");

            // Card charges and MibeTec charges go into separate lists, each entry keeping the name
            // the charge appears under. Notices for both lists are raised together once both are
            // refilled.
            this.CreditCardMerchantAdjustments.Clear();
            foreach (var adjustment in result.CreditCardMerchantAdjustments)
            {
                this.CreditCardMerchantAdjustments.Add(new ReservationMerchantAdjustmentModel { Amount = adjustment.Amount, NameOnStatement = adjustment.NameOnStatement });
            }

            this.MibeTecMerchantAdjustments.Clear();
            foreach (var adjustment in result.MibeTecMerchantAdjustments)
            {
                this.MibeTecMerchantAdjustments.Add(new ReservationMerchantAdjustmentModel { Amount = adjustment.Amount, NameOnStatement = adjustment.NameOnStatement });
            }
		    OnPropertyChanged("CreditCardMerchantAdjustments");
		    OnPropertyChanged("MibeTecMerchantAdjustments");

		    this.EffectiveGreensFeeAmount = result.EffectiveGreensFeeAmount;
		    this.GreensFeeAmount = result.GreensFeeAmount;

		    this.StartTimes.Clear();
		    foreach (var startTime in result.StartTimes)
		    {
                // The response's Players and Time map to PlayerCount and StartTime.
                this.StartTimes.Add(new TeeTimeStartTime { PlayerCount = startTime.Players, StartTime = startTime.Time });
		    }
		    this.OnPropertyChanged("StartTimes");

            this.RewardPrograms.Clear();
            foreach (var reward in result.RewardPrograms)
            {
                // Each program model gets all its transactions before it is added, so the item is
                // complete when the collection announces it.
                var newReward = new ReservationRewardProgramModel { Balance = reward.Balance, Name = reward.Name };
                foreach (var transaction in reward.RewardTransactions)
                {
                    newReward.RewardTransactions.Add(new RewardTransactionModel { Amount = transaction.Amount, Description = transaction.Description, TransactionDate = transaction.TransactionDate });
                }
                this.RewardPrograms.Add(newReward);
            }

		    // Both flags come from the one count: 0 start times leaves both false, 1 sets only
		    // HasSingleTime, and 3 sets only HasMultipleTimes.
		    this.HasSingleTime = this.StartTimes.Count == 1;
		    this.HasMultipleTimes = this.StartTimes.Count > 1;
		    this.AmountDueAtCourse = result.AmountDueAtCourse;
		    this.AmountDueOnline = result.AmountDueOnline;
		    this.CourseName = result.CourseName;
		    this.TeeTimeDescription = result.TeeTimeDescription;
		    this.TotalAmount = result.TotalAmount;
		}

		public string CurrentCard
		{
			get { return this._CurrentCard; }
			set
			{
				// A notice is raised only when the value really changes, so writing the same value
				// again, as a repeated UpdateModel does, raises nothing. The other setters in this
				// class follow the same rule.
				if (this._CurrentCard != value)
				{
					this._CurrentCard = value;
					this.OnPropertyChanged("CurrentCard");
				}
			}
		}

		private string _CourseName;
		public string CourseName
		{
			get { return this._CourseName; }
			set
			{
				if (this._CourseName != value)
				{
				    this._CourseName = value;
				    this.OnPropertyChanged("CourseName");
				}
			}
		}

        /// <summary>
        /// A public field, filled from the session when the model is created; being a field, a
        /// later change to it raises no notice.
        /// </summary>
        public string MibeTecName = Session.MySession.MibeTecDisplayName;

        /// <summary>
        /// The setter does nothing; the text is always rebuilt from MibeTecName.
        /// </summary>
        public string MibeTecPaidDescription
        {
            get
            {
                return "The amount paid online will appear on your " + MibeTecName + " account as:";
            }
            set { }
        }

		private string _TeeTimeDescription;
		public string TeeTimeDescription
		{
			get { return this._TeeTimeDescription; }
			set
			{
				if (this._TeeTimeDescription != value)
				{
					this._TeeTimeDescription = value;
					this.OnPropertyChanged("TeeTimeDescription");
				}
			}
		}

		private DateTime _TeeDateTime;
		public DateTime TeeDateTime
		{
			get { return this._TeeDateTime; }
			set
			{
				if (this._TeeDateTime != value)
				{
					this._TeeDateTime = value;
					this.OnPropertyChanged("TeeDateTime");
				}
			}
		}

		public ObservableCollection<TeeTimeAmenity> Amenities { get; set; } = new ObservableCollection<TeeTimeAmenity>();

		public ObservableCollection<ReservationMerchantAdjustmentModel> MibeTecMerchantAdjustments { get; set; } = new ObservableCollection<ReservationMerchantAdjustmentModel>();
        public ObservableCollection<ReservationMerchantAdjustmentModel> CreditCardMerchantAdjustments { get; set; } = new ObservableCollection<ReservationMerchantAdjustmentModel>();
		public ObservableCollection<TeeTimeAdjustments> Adjustments { get; set; } = new ObservableCollection<TeeTimeAdjustments>();

		private int _NumberOfPlayers;
		public int NumberOfPlayers
		{
			get { return this._NumberOfPlayers; }
			set
			{
				if (this._NumberOfPlayers != value)
				{
					this._NumberOfPlayers = value;
					this.OnPropertyChanged("NumberOfPlayers");
				}
			}
		}

		private int _ID;
		public int Id
		{
			get { return this._ID; }
			set
			{
				if (this._ID != value)
				{
					this._ID = value;
					this.OnPropertyChanged("Id");
				}
			}
		}

		public ObservableCollection<TeeTimeStartTime> StartTimes { get; set; } = new ObservableCollection<TeeTimeStartTime>();
        public ObservableCollection<ReservationRewardProgramModel> RewardPrograms { get; set; } = new ObservableCollection<ReservationRewardProgramModel>();

	    private decimal _TotalAmount;
		public decimal TotalAmount
		{
			get { return this._TotalAmount; }
			set
			{
				if (this._TotalAmount != value)
				{
					this._TotalAmount = value;
					this.OnPropertyChanged("TotalAmount");
				}
			}
		}

        /// <summary>
        /// EffectiveGreensFeeAmount and GreensFeeAmount are both copied straight from the response;
        /// this model computes neither from the other.
        /// </summary>
        private decimal _EffectiveGreensFeeAmount;
        public decimal EffectiveGreensFeeAmount
        {
            get { return this._EffectiveGreensFeeAmount; }
            set
            {
                if (this._EffectiveGreensFeeAmount != value)
                {
                    this._EffectiveGreensFeeAmount = value;
                    this.OnPropertyChanged("EffectiveGreensFeeAmount");
                }
            }
        }

        private decimal _GreensFeeAmount;
        public decimal GreensFeeAmount
        {
            get { return this._GreensFeeAmount; }
            set
            {
                if (this._GreensFeeAmount != value)
                {
                    this._GreensFeeAmount = value;
                    this.OnPropertyChanged("GreensFeeAmount");
                }
            }
        }

		/// <summary>
		/// AmountDueOnline, AmountDueAtCourse and TotalAmount are copied as given; this model does
		/// no arithmetic on them.
		/// </summary>
		private decimal _AmountDueOnline;
		public decimal AmountDueOnline
		{
			get { return this._AmountDueOnline; }
			set
			{
				if (this._AmountDueOnline != value)
				{
					this._AmountDueOnline = value;
					this.OnPropertyChanged("AmountDueOnline");
				}
			}
		}

		private decimal _AmountDueAtCourse;
		public decimal AmountDueAtCourse
		{
			get { return this._AmountDueAtCourse; }
			set
			{
				if (this._AmountDueAtCourse != value)
				{
					this._AmountDueAtCourse = value;
					this.OnPropertyChanged("AmountDueAtCourse");
				}
			}
		}

		/// <summary>
		/// UpdateModel derives this from Amenities.Count, so a value assigned by hand is replaced
		/// on the next UpdateModel.
		/// </summary>
		private bool _HasAmenities;
		public bool HasAmenities
		{
			get { return this._HasAmenities; }
			set
			{
				if (this._HasAmenities != value)
				{
					this._HasAmenities = value;
					this.OnPropertyChanged("HasAmenities");
				}
			}
		}

	    private bool _HasAdjustments;
		public bool HasAdjustments
		{
			get { return this._HasAdjustments; }
			set
			{
				if (this._HasAdjustments != value)
				{
					this._HasAdjustments = value;
					this.OnPropertyChanged("HasAdjustments");
				}
			}
		}

		private string _CreditCard;
		public string CreditCard
		{
			get { return this._CreditCard; }
			set
			{
				if (this._CreditCard != value)
				{
					this._CreditCard = value;
					this.OnPropertyChanged("CreditCard");
				}
			}
		}

		private bool _HasSingleTime;
        public bool HasSingleTime
		{
            get { return this._HasSingleTime; }
			set
			{
                if (this._HasSingleTime != value)
				{
                    this._HasSingleTime = value;
                    this.OnPropertyChanged("HasSingleTime");
				}
			}
		}

		private bool _HasMultipleTimes;
        public bool HasMultipleTimes
		{
            get { return this._HasMultipleTimes; }
			set
			{
                if (this._HasMultipleTimes != value)
				{
                    this._HasMultipleTimes = value;
                    this.OnPropertyChanged("HasMultipleTimes");
				}
			}
		}

        /// <summary>
        /// Rebuilt on each read and never announced: two-digit month, day and year, then a 12-hour
        /// time with the AM or PM marker joined straight onto the minutes. The marker follows the
        /// current culture.
        /// </summary>
        public string TextContent
        {
            get
			{
				return "Golf @ " + this.CourseName + " " + this.TeeDateTime.ToString("MM/dd/yy hh:mmtt");
			}
		}

        /// <summary>
        /// HTML text for an email body. The course goes on one line, then the weekday, month name,
        /// day, four-digit year and 12-hour time, each line ended by a br tag. Day and month names
        /// follow the current culture.
        /// </summary>
        public string EmailContent
        {
            get
            {
                return "Golf at " + this.CourseName + "<br />\r\n " + this.TeeDateTime.ToString("ddd, MMM d, yyyy hh:mm tt") + "<br />";
			}
        }
    }

	/// <summary>
	/// One charge as it shows on the golfer's card or MibeTec statement.
	/// </summary>
	public class ReservationMerchantAdjustmentModel
	{
		public decimal Amount { get; set; }
		public string NameOnStatement { get; set; }
	}
}
