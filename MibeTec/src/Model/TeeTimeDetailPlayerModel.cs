/*
 * One group-size button tied to a TeeTimeDetailModel. It listens to the detail model's change
 * notices, and when NumberOfPlayers changes there it announces its colours so the view restyles. A
 * button with no count shows "+" and is selected for any chosen size above four that no other
 * count matches.
 */
using System.ComponentModel;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;

namespace MibeTec.Model
{
	public class TeeTimeDetailPlayerModel : ModelBase
	{
        public TeeTimeDetailModel DetailModel { get; set; }

		public TeeTimeDetailPlayerModel(TeeTimeDetailModel detailModel)
		{
			this.DetailModel = detailModel;
			this.DetailModel.PropertyChanged += DetailModel_PropertyChanged;
		}

		void DetailModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "NumberOfPlayers")
			{
				this.OnPropertyChanged("BackgroundColor");
				this.OnPropertyChanged("TextColor");
			}
		}

		private int? _NumberOfPlayers;
		public int? NumberOfPlayers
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

		public string ButtonText
		{
			get { return !NumberOfPlayers.HasValue ? "+" : NumberOfPlayers.ToString(); }
		}

		/// <summary>
		/// A null count compares as 0. Example: with 6 chosen and buttons 2, 4 and none, only the
		/// none button is selected; with 4 chosen, only the 4 button is selected.
		/// </summary>
		public bool Selected
		{
			get
			{
				if (this.DetailModel.NumberOfPlayers != NumberOfPlayers.GetValueOrDefault())
				{
					if (this.DetailModel.NumberOfPlayers > 4)
					{
						return !this.NumberOfPlayers.HasValue;
					}
					return false;
				}
				return true;
			}
		}

		public Color BackgroundColor
		{
			get { return Selected ? Color.White : Color.Transparent; }
		}

		public Color TextColor
		{
			get { return Selected ? Color.Black : Color.White; }
		}
	}
}
