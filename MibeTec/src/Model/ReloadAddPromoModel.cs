/*
 * Keeps the promo code the user types and the list of promo codes a pending reload order marks as
 * displayable. UpdateModel replaces that list from a server response and then sets the flag that
 * says whether any codes can be shown.
 */
using System.Linq;
using ELMEREN.MibeTec.Models;
using System.Collections.ObjectModel;


namespace MibeTec.Model
{
    public class ReloadAddPromoModel : ModelBase
    {
        string _EnteredPromoCode;
        public string EnteredPromoCode
        {
            get { return _EnteredPromoCode; }
            set
            {
                if (_EnteredPromoCode != value)
                {
                    _EnteredPromoCode = value;
                    OnPropertyChanged("EnteredPromoCode");
                }
            }
        }

        /// <summary>
        /// Backs HasDisplayableCodes; UpdateModel sets it from the list count.
        /// </summary>
        bool _HasDisplayableCodes;

        public bool HasDisplayableCodes
        {
            get { return _HasDisplayableCodes; }
            set
            {
                if (_HasDisplayableCodes != value)
                {
                    _HasDisplayableCodes = value;
                    OnPropertyChanged("HasDisplayableCodes");
                }
            }
        }
        
        public ObservableCollection<ReloadDisplayablePromoCodeModel> DisplayableCodes { get; set; } = new ObservableCollection<ReloadDisplayablePromoCodeModel>();

        /// <summary>
        /// Codes with IsDisplayable false are dropped; the rest are copied by code, description, id
        /// and name.
        /// </summary>
        public void UpdateModel(PendingReloadOrderResponse orderResponse)
        {
            DisplayableCodes.Clear();
            foreach (var d in orderResponse.PromoCodes.Where(dc => dc.IsDisplayable).Select(dc => new ReloadDisplayablePromoCodeModel { Code = dc.Code, Description = dc.Description, Id = dc.Id, Name = dc.Name }).ToList())
            {
                DisplayableCodes.Add(d);
            }
            // Set after the loop, so the flag matches the final list; a response with no
            // displayable codes clears it to false.
            HasDisplayableCodes = DisplayableCodes.Count > 0;
        }
    }

    /// <summary>
    /// A listed promo code for a reload; the same shape as the tee time one.
    /// </summary>
    public class ReloadDisplayablePromoCodeModel : TeeTimeDisplayablePromoCodeModel
    {
    }

}
