using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MibeTec.Model
{
    public class TeeTimesModel : ModelBase
    {

        public TeeTimesModel()
        {
            TeeTimes = new ObservableCollection<TeeTimeModel>();
            // TeeTimes must exist before TeeDate is set, because the setter clears it.
            TeeDate = DateTime.Now.Date;

        }

        private DateTime _teeDate { get; set; }
        public DateTime TeeDate
        {
            get
            {
                // A stored date that has fallen into the past is moved to today on read, without
                // raising a change.
                if (_teeDate < DateTime.Today)
                {
                    _teeDate = DateTime.Today;
                }
                return _teeDate;

            }
            set
            {
                // Past dates are ignored without notice; setting the same date again neither
                // clears the list nor notifies.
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
            // The list is cleared again here because the setter skips clearing when the date is
            // unchanged or in the past.
            TeeDate = date.Date;
            TeeTimes.Clear();
            OnPropertyChanged("TeeTimes");
        }

        public void UpdateTeeTimes(DateTime date, ELMEREN.MibeTec.Models.TeeTimesResponse response)
        {
            // Every tee time in the response is added; the error number is not checked here.
            ClearTeeTimes(date);

            foreach (var tt in response.TeeTimes)
            {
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


    public class TeeTimePriceModel
    {
        public string PriceColumnId { get; set; }
        public decimal EffectivePrice { get; set; }
        public decimal? OriginalPrice { get; set; }
        public string PriceColumnName { get; set; }
    }
}
