/*
 * Turns a pending reservation's promo codes into a list the golfer can pick from, keeping only
 * those marked displayable. UpdateModel empties DisplayableCodes, fills it, and then sets
 * HasDisplayableCodes from the new count. EnteredPromoCode holds the typed code separately, and
 * UpdateModel leaves it untouched.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ELMEREN.MibeTec.Models;
using Xamarin.Forms;

namespace MibeTec.Model
{
	public class TeeTimeAddPromoModel : ModelBase
	{
		private string _EnteredPromoCode;
		public string EnteredPromoCode
		{
			get { return this._EnteredPromoCode; }
			set
			{
				if (this._EnteredPromoCode != value)
				{
					this._EnteredPromoCode = value;
					this.OnPropertyChanged("EnteredPromoCode");
				}
			}
		}

		private bool _HasDisplayableCodes;
		public bool HasDisplayableCodes
		{
			get { return this._HasDisplayableCodes; }
			set
			{
				if (this._HasDisplayableCodes != value)
				{
					this._HasDisplayableCodes = value;
					this.OnPropertyChanged("HasDisplayableCodes");
				}
			}
		}

		public void UpdateModel(PendingReservationResponse resvResponse)
		{
			DisplayableCodes.Clear();

			// Codes with IsDisplayable false are dropped, and the response's order is kept for the
			// rest.
			var codes = resvResponse.PromoCodes.Where(dc => dc.IsDisplayable).Select(dc => new TeeTimeDisplayablePromoCodeModel { Code = dc.Code, Description = dc.Description, Id = dc.Id, Name = dc.Name });

			// ToList runs the deferred query once, before any item is added.
			foreach (var x in codes.ToList())
			{
				DisplayableCodes.Add(x);
			}
			// Zero displayable codes gives false, which a view can use to hide the list.
			this.HasDisplayableCodes = this.DisplayableCodes.Count > 0;
		}

		public ObservableCollection<TeeTimeDisplayablePromoCodeModel> DisplayableCodes { get; set; } = new ObservableCollection<TeeTimeDisplayablePromoCodeModel>();
	}

	/// <summary>
	/// A promo code the server allows to be listed, for the golfer to pick instead of typing it.
	/// </summary>
	public class TeeTimeDisplayablePromoCodeModel
	{
		public int Id { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
	}
}
