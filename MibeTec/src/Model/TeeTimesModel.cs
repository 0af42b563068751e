/*
 * Keeps the tee-time list for one chosen day and the bookable rows it holds. TeeTimesModel keeps
 * its date at today or later, clears the list whenever the date changes, and UpdateTeeTimes
 * reloads the list from a server response for a given date. TeeTimeModel and TeeTimePriceModel are
 * plain holders; their computed properties pick the lowest price and choose between showing the
 * course name and the Buy button.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MibeTec.Model
{
    public class TeeTimesModel : ModelBase
    {

        /// <summary>
        /// TeeTimes is created before TeeDate is set because the TeeDate setter clears the
        /// collection; the default date differs from today, so that clear does run.
        /// </summary>
        public TeeTimesModel()
        {
            TeeTimes = new ObservableCollection<TeeTimeModel>();
            TeeDate = DateTime.Now.Date;

        }

        private DateTime _teeDate { get; set; }
        public DateTime TeeDate
        {
            get
            {
                // A past date is moved up to today on read, so a model kept open past midnight
                // reports today; this read neither clears the list nor raises any notice.
                if (_teeDate < DateTime.Today)
                {
                    _teeDate = DateTime.Today;
                }
                return _teeDate;

            }
            set
            {
                // Past dates are ignored without notice, and the list is cleared only when the
                // date actually changes.
                if (value >= DateTime.Today)
                {
                    if (_teeDate != value)
                    {
                        _teeDate = value;
                        TeeTimes.Clear();
                        OnPropertyChanged("TeeDate");
                        OnPropertyChanged("TeeTimes");
                    }
                }
            }
        }

        public ObservableCollection<TeeTimeModel> TeeTimes { get; set; }



        public void ClearTeeTimes(DateTime date)
        {
            TeeDate = date.Date;
            // Cleared again here because the setter does nothing when the date is unchanged or in
            // the past, and a reload of the same day must still empty the list.
            TeeTimes.Clear();
            OnPropertyChanged("TeeTimes");
        }

        public void UpdateTeeTimes(DateTime date, ELMEREN.MibeTec.Models.TeeTimesResponse response)
        {
            ClearTeeTimes(date);

            foreach (var tt in response.TeeTimes)
            {
                // CourseName is copied as given, so any row that has a name shows it in place of
                // the Buy button.
                TeeTimes.Add(new TeeTimeModel()
                {
                    TeeTime = tt.TeeDateTime,
                    CourseName = tt.CourseName,
                    CourseId = tt.CourseId,
                    TeeTimeId = tt.TeeTimeId,
                    Prices =
                        tt.ValidPrices.Select(vp => new TeeTimePriceModel()
                        {
                            EffectivePrice = vp.EffectivePrice,
                            OriginalPrice = vp.OriginalPrice,
                            PriceColumnName = vp.PriceColumnName,
                            PriceColumnId = vp.PriceColumnId

                        }).ToList(),// NOTE: Theses are the calculated prices
                    Players = tt.GroupSize
                });
            }

            OnPropertyChanged("TeeTimes");
        }
    }


    /// <summary>
    /// One bookable tee time in a list, with its prices; SelectedPrice is the one the golfer
    /// picked.
    /// </summary>
    public class TeeTimeModel
    {
        public DateTime TeeTime { get; set; }
        public string CourseName { get; set; }
        public int CourseId { get; set; }
        public string TeeTimeId { get; set; }
        public List<TeeTimePriceModel> Prices { get; set; } = new List<TeeTimePriceModel>();
        public TeeTimePriceModel SelectedPrice { get; set; }
        public string Players { get; set; }
        public ICommand BuyCommand { get; set; }

        /// <summary>
        /// The lowest price in currency format, e.g. "$25.00"; empty when there are no prices.
        /// </summary>
        public string Price
        {
            // The currency symbol and number format follow the current culture.
            get { return Prices.Count > 0 ? Prices.Min(p => p.EffectivePrice).ToString("c") : ""; }
        }

        public Color BackgroundColor
        {
            get { return Color.Transparent; }
        }

        /// <summary>
        /// The course name and the Buy button share one column: the name shows when there is one
        /// (several courses), the button otherwise.
        /// </summary>
        public bool ShowCourseName
        {
            get { return !string.IsNullOrEmpty(CourseName); }
        }

        public bool ShowBuyButton
        {
            get { return !ShowCourseName; }
        }
    }

    public class TeeTimePriceModel
    {
        public string PriceColumnId { get; set; }
        public decimal EffectivePrice { get; set; }
        public decimal? OriginalPrice { get; set; }
        public string PriceColumnName { get; set; }
    }
}
