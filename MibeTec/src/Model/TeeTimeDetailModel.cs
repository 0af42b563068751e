/*
 * Holds one tee time's details for a booking screen, along with the golfer's chosen group size.
 * UpdateModel copies a TeeTimeDetailResponse into properties and refills the collections, choosing
 * a default player count only when none is set yet. PlayerCommand passes a button's text to
 * ProcessPlayer, which changes NumberOfPlayers. Each TeeTimeDetailPlayerModel in PlayerButtons
 * listens for that change to restyle itself. Total adds GreensFee to the adjustments on each read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;

namespace MibeTec.Model
{
	public class TeeTimeDetailModel : ModelBase
	{
		private int _CourseId;
		public int CourseId
		{
			get { return this._CourseId; }
			set
			{
				if (this._CourseId != value)
				{
					this._CourseId = value;
					this.OnPropertyChanged("CourseId");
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

		private DateTime _TeeDateTime;
		public DateTime TeeDateTime
		{
			get { return this._TeeDateTime; }
			set
			{
				// Both display strings are rebuilt inside the change check, so they follow
				// TeeDateTime only when it actually changes; a direct write to either is replaced
				// at the next change. The full form shows the hour without a leading zero, and the
				// date form drops the time. Day and month names follow the current culture.
				if (this._TeeDateTime != value)
				{
					this._TeeDateTime = value;
					this.OnPropertyChanged("TeeDateTime");
					this.TeeDateTimeFull = this._TeeDateTime.ToString("ddd, MMM d, yyyy h:mm tt");
                    this.TeeDateTimeDate = this._TeeDateTime.ToString("ddd, MMM d, yyyy");
				}
			}
		}

		private string _TeeDateTimeFull;
		public string TeeDateTimeFull
		{
			get { return this._TeeDateTimeFull; }
			set
			{
				if (this._TeeDateTimeFull != value)
				{
					this._TeeDateTimeFull = value;
					this.OnPropertyChanged("TeeDateTimeFull");
				}
			}
		}

		private string _TeeDateTimeDate;
		public string TeeDateTimeDate
		{
			get { return this._TeeDateTimeDate; }
			set
			{
				if (this._TeeDateTimeDate != value)
				{
					this._TeeDateTimeDate = value;
					this.OnPropertyChanged("TeeDateTimeDate");
				}
			}
		}

		private string _TeeTimeId;
		public string TeeTimeId
		{
			get { return this._TeeTimeId; }
			set
			{
				if (this._TeeTimeId != value)
				{
					this._TeeTimeId = value;
					this.OnPropertyChanged("TeeTimeId");
				}
			}
		}

		private string _PriceColumnId;
		public string PriceColumnId
		{
			get { return this._PriceColumnId; }
			set
			{
				if (this._PriceColumnId != value)
				{
					this._PriceColumnId = value;
					this.OnPropertyChanged("PriceColumnId");
				}
			}
		}

		private string _PriceColumnName;
		public string PriceColumnName
		{
			get { return this._PriceColumnName; }
			set
			{
				if (this._PriceColumnName != value)
				{
					this._PriceColumnName = value;
					this.OnPropertyChanged("PriceColumnName");
				}
			}
		}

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

		private decimal _GreensFee;
		public decimal GreensFee
		{
			get { return this._GreensFee; }
			set
			{
				if (this._GreensFee != value)
				{
					this._GreensFee = value;
					this.OnPropertyChanged("GreensFee");
					// Total reads GreensFee, so its notice is raised here as well.
					this.OnPropertyChanged("Total");
				}
			}
		}

		/// <summary>
		/// A plain list, so adding buttons raises no collection notice. ProcessPlayer raises a
		/// notice for it by name.
		/// </summary>
		public List<TeeTimeDetailPlayerModel> PlayerButtons { get; set; } = new List<TeeTimeDetailPlayerModel>();
		public ObservableCollection<TeeTimeAmenity> Amenities { get; set; } = new ObservableCollection<TeeTimeAmenity>();
		public ObservableCollection<TeeTimeAdjustments> Adjustments { get; set; } = new ObservableCollection<TeeTimeAdjustments>();
		public ObservableCollection<TeeTimeStartTime> StartTimes { get; set; } = new ObservableCollection<TeeTimeStartTime>();

		public ICommand PlayerCommand { get; protected set; }

		public TeeTimeDetailModel()
		{
			// The command passes its string parameter straight to ProcessPlayer.
			this.PlayerCommand = new Command<string>(ProcessPlayer);
		}

		/// <summary>
		/// Parses the chosen count from the button parameter. For "3" while 3 is already chosen, it
		/// returns with no notice. Otherwise it stores the count and raises a PlayerButtons notice.
		/// Text that fails to parse makes TryParse write 0, so the count becomes 0.
		/// </summary>
		public void ProcessPlayer(string value)
		{
			int parsedValue = int.MaxValue;
			int.TryParse(value, out parsedValue);
			if (parsedValue == NumberOfPlayers)
			{
				return;
			}
			this.NumberOfPlayers = parsedValue;
            this.OnPropertyChanged("PlayerButtons");
		}

		public void UpdateModel(TeeTimeDetailResponse result)
		{
            // Only a zero count is replaced, so a size the golfer has already picked survives a
            // refresh. Example: with no arbitrary size and sizes 2, 3, 4 and 6, the default is 4.
            if (this.NumberOfPlayers == 0)
            {
				// Without an arbitrary size, the default is the largest offered group of four or
				// fewer. If no such group exists, it stays 0 and the golfer picks one.
				this.NumberOfPlayers = result.ArbitrarySize ?? result.GetGroupSizes().Where(i => i <= 4).DefaultIfEmpty().Max();
            }
			this.TeeDateTime = result.TeeDateTime;
			this.Amenities.Clear();
			foreach (var amenity in result.Amenities)
			{
				this.Amenities.Add(new TeeTimeAmenity { Description = amenity });
			}
			this.OnPropertyChanged("Amenities");
			this.HasAmenities = this.Amenities.Count > 0;
			this.Adjustments.Clear();
			foreach (var adjustment in result.DisplayAdjustments)
			{
				this.Adjustments.Add(new TeeTimeAdjustments { Name = adjustment.Name, Amount = adjustment.Amount });
			}
			this.OnPropertyChanged("Adjustments");
			// Total is announced after the adjustments are refilled, since it reads them. Setting
			// GreensFee next announces it again only if the fee changed.
			this.OnPropertyChanged("Total");
			this.GreensFee = result.EffectivePrice;

			this.HasAdjustments = this.Adjustments.Count > 0;

			// One button is added per offered group size, in the response's order. Each new button
			// subscribes to this model's PropertyChanged in its constructor.
			this.PlayerButtons.Clear();
			foreach (var groupSize in result.GetGroupSizes())
			{
				PlayerButtons.Add(new TeeTimeDetailPlayerModel(this) { NumberOfPlayers = groupSize });
			}

			this.StartTimes.Clear();
			foreach (var startTime in result.StartTimes)
			{
				this.StartTimes.Add(new TeeTimeStartTime { PlayerCount = startTime.Players, StartTime = startTime.Time});
			}
			this.OnPropertyChanged("StartTimes");

            // Zero start times leaves both flags false, exactly one sets HasSingleTime, and more
            // than one sets HasMultipleTimes.
            this.HasSingleTime = this.StartTimes.Count == 1;
            this.HasMultipleTimes = this.StartTimes.Count > 1;
		}

		/// <summary>
		/// The fee plus the sum of adjustments, for example 45 + (-5) + 2 = 42. UpdateModel raises
		/// its change notice when it refills Adjustments.
		/// </summary>
		public decimal Total
		{
			get { return this.GreensFee + this.Adjustments.Sum(a => a.Amount); }
		}

		/// <summary>
		/// UpdateModel sets this from Adjustments.Count after the refill.
		/// </summary>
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
	}

	/// <summary>
	/// Wraps an amenity string so lists can bind to Description.
	/// </summary>
	public class TeeTimeAmenity
	{
		public string Description { get; set; }
	}

	/// <summary>
	/// One named charge or discount line; discounts are negative.
	/// </summary>
	public class TeeTimeAdjustments
	{
		public string Name { get; set; }
		public decimal Amount { get; set; }
	}
}
