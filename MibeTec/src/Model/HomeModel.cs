/*
 * Holds the home screen's state as bindable properties: account balance, message, purchase and
 * booking texts, course details, weather and the selected tab. Each setter stores a value only
 * when it differs from the current one and then calls OnPropertyChanged with the property's name,
 * so bindings refresh once per real change. UpdateTeeTimes and UpdateCourses rebuild the TeeTimes
 * and Courses collections from server responses, and leave them empty when the response carries a
 * nonzero error number. Each tee-time row calls back into BuyCommand, which the owner must set
 * before any row's button is used. CourseInfoDisplay formats one course's par, rating, slope and
 * yards for display.
 */
using ELMEREN.MibeTec.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MibeTec.Model
{
    public class HomeModel : ModelBase
    {

        private Action<TeeTimeModel> _BuyCommand;
        /// <summary>
        /// Callback that each tee-time row's Buy command invokes with that row; a row reads this
        /// property only when tapped, so it can be replaced after UpdateTeeTimes has run.
        /// </summary>
        public Action<TeeTimeModel> BuyCommand
        {
            get { return _BuyCommand; }
            set
            {
                if (_BuyCommand != value)
                {
                    _BuyCommand = value;
                    OnPropertyChanged("BuyCommand");
                }
            }
        }

        private decimal _accountBalance;
        public decimal AccountBalance
        {
            get { return _accountBalance; }
            set
            {
                if (_accountBalance != value)
                {
                    _accountBalance = value;
                    OnPropertyChanged("AccountBalance");
                }
            }
        }
        
        /// <summary>
        /// UpdateTeeTimes clears and refills this same instance instead of assigning a new one, so
        /// a list bound to it follows the item changes.
        /// </summary>
        public ObservableCollection<TeeTimeModel> TeeTimes { get; set; } = new ObservableCollection<TeeTimeModel>();

        public ObservableCollection<CourseInfoDisplay> Courses { get; set; } = new ObservableCollection<CourseInfoDisplay>();

        /// <summary>
        /// Rebuilds TeeTimes from a hot-deals response; HasMultipleCourses decides whether rows
        /// carry a course name, which in turn decides whether each row shows the name or the Buy
        /// button.
        /// </summary>
        public void UpdateTeeTimes(HotDealsResponse response, bool HasMultipleCourses)
        {
            // Cleared before the error check, so a failed response leaves an empty list rather
            // than the previous rows.
            TeeTimes.Clear();
            if (response.Error.Number == 0)
            {
                // ToList builds every mapped row before the loop, so each one can be given its
                // command and added in response order. With a single course CourseName is set to
                // an empty string, so ShowCourseName is false and ShowBuyButton is true for every
                // row.
                foreach (var tt in response.TeeTimes.Select(tt => new TeeTimeModel()
                {
                    TeeTime = tt.TeeDateTime,
                    CourseName = HasMultipleCourses ? tt.CourseName : "",
                    CourseId = tt.CourseId,
                    TeeTimeId = tt.TeeTimeId,
                    Prices =
                        tt.ValidPrices.Select(vp => new TeeTimePriceModel()
                        {
                            PriceColumnName = vp.PriceColumnName,
                            EffectivePrice = vp.EffectivePrice,
                            OriginalPrice = vp.OriginalPrice,
                            PriceColumnId = vp.PriceColumnId

                        }).ToList(),// NOTE: This stores the calculated prices when it finds valid price
                        Players = tt.GroupSize
                }).ToList())
                {
                    // The lambda captures this iteration's row, since foreach variables are fresh
                    // per iteration, and it reads BuyCommand only when executed, so the action
                    // must be set by then.
                    tt.BuyCommand = new Xamarin.Forms.Command(() => { BuyCommand(tt); });

                    TeeTimes.Add(tt);
                }
            }
            // TeeDate is computed from the first row, so it is raised together with TeeTimes after
            // every rebuild, including the empty case.
            OnPropertyChanged("TeeTimes");
            OnPropertyChanged("TeeDate");
        }

        private string _messageHeader = "";
        public string MessageHeader
        {
            get { return _messageHeader; }
            set
            {
                if (_messageHeader != value)
                {
                    _messageHeader = value;
                    OnPropertyChanged("MessageHeader");
                }
            }
        }

        private string _messageText = "";
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                if (_messageText != value)
                {
                    _messageText = value;
                    OnPropertyChanged("MessageText");
                }
            }
        }

        private int _unreadmessageCount;

        public int UnreadMessageCount
        {
            get { return _unreadmessageCount; }
            set
            {
                if (_unreadmessageCount != value)
                {
                    _unreadmessageCount = value;
                    OnPropertyChanged("UnreadMessageCount");
                }
            }
        }

        private string _purchaseHeader = "";
        public string PurchaseHeader
        {
            get { return _purchaseHeader; }
            set
            {
                if (_purchaseHeader != value)
                {
                    _purchaseHeader = value;
                    OnPropertyChanged("PurchaseHeader");
                }
            }
        }

        private string _purchaseText = "";
        public string PurchaseText
        {
            get { return _purchaseText; }
            set
            {
                if (_purchaseText != value)
                {
                    _purchaseText = value;
                    OnPropertyChanged("PurchaseText");
                }
            }
        }

        private string _BookingHeader;
        public string BookingHeader
        {
            get { return _BookingHeader; }
            set
            {
                if (_BookingHeader != value)
                {
                    _BookingHeader = value;
                    OnPropertyChanged("BookingHeader");
                }
            }
        }

        private string _BookingText;
        public string BookingText
        {
            get { return _BookingText; }
            set
            {
                if (_BookingText != value)
                {
                    _BookingText = value;
                    OnPropertyChanged("BookingText");
                }
            }
        }

        /// <summary>
        /// Date of the first row in list order, as abbreviated month, day and four-digit year; an
        /// empty string when there are no rows.
        /// </summary>
        public string TeeDate
        {
            get { return TeeTimes.FirstOrDefault()?.TeeTime.ToString("MMM d, yyyy") ?? ""; }
        }

        private string _courseName = "";
        public string CourseName
        {
            get { return _courseName; }
            set
            {
                if (_courseName != value)
                {
                    _courseName = value;
                    OnPropertyChanged("CourseName");
                }
            }
        }

        private string _CoursePhone;
        public string CoursePhone
        {
            get { return _CoursePhone; }
            set
            {
                if (_CoursePhone != value)
                {
                    _CoursePhone = value;
                    OnPropertyChanged("CoursePhone");
                }
            }
        }

        private string _courseAddress = "";
        public string CourseAddress
        {
            get { return _courseAddress; }
            set
            {
                if (_courseAddress != value)
                {
                    _courseAddress = value;
                    OnPropertyChanged("CourseAddress");
                }
            }
        }

        private HomeTabs _currentHomeTab;
        public HomeTabs CurrentHomeTab
        {
            get { return _currentHomeTab; }
            set
            {
                if (_currentHomeTab != value)
                {
                    _currentHomeTab = value;
                    // An empty property name is the INotifyPropertyChanged convention for every
                    // property having changed, so switching tabs refreshes all bindings on this
                    // model.
                    OnPropertyChanged("");
                }
            }
        }

        private string _WeatherTemps = "";
        public string WeatherTemps
        {
            get { return _WeatherTemps; }
            set
            {
                if (_WeatherTemps != value)
                {
                    _WeatherTemps = value;
                    OnPropertyChanged("WeatherTemps");
                }
            }
        }

        private string _WeatherWind = "";
        public string WeatherWind
        {
            get { return _WeatherWind; }
            set
            {
                if (_WeatherWind != value)
                {
                    _WeatherWind = value;
                    OnPropertyChanged("WeatherWind");
                }
            }
        }

        private string _WeatherCondition = "";
        public string WeatherCondition
        {
            get { return _WeatherCondition; }
            set
            {
                if (_WeatherCondition != value)
                {
                    _WeatherCondition = value;
                    OnPropertyChanged("WeatherCondition");
                }
            }
        }

        /// <summary>
        /// The BETTER word for the currency of this course
        /// </summary>
        private string _MibeTecShortName = "";
        public string MibeTecShortName
        {
            get { return _MibeTecShortName; }
            set
            {
                if (_MibeTecShortName != value)
                {
                    _MibeTecShortName = value;
                    OnPropertyChanged("MibeTecShortName");
                    // MibeTecBalanceLabel is computed from the short name, so it is raised
                    // alongside it.
                    OnPropertyChanged("MibeTecBalanceLabel");
                }
            }
        }

        /// <summary>
        /// The short name followed by a separator; for example "Points" gives "Points - ", and the
        /// default empty name gives " - ". It has no setter, so the MibeTecShortName setter raises
        /// it.
        /// </summary>
        public string MibeTecBalanceLabel
        {
            get { return $"{MibeTecShortName} - "; }
        }

        /// <summary>
        /// Rebuilds Courses from a facility-info response, keeping only courses with usable stats;
        /// like UpdateTeeTimes, it leaves the collection empty on a nonzero error number.
        /// </summary>
        public void UpdateCourses(FacilityInfoResponse response)
        {
            Courses.Clear();
            if (response.Error.Number == 0)
            {
                // A course is kept only when par, rating, slope and yards are all above zero; a
                // course with any of them zero or negative is not displayed.
                var validCourses = response.Courses.Where(c => c.Par > 0 && c.Rating > 0 && c.Slope > 0 && c.Yards > 0).ToList();
                foreach (var c in validCourses)
                {
                    // ShowCourseName uses the filtered count. Of three courses where one has slope
                    // 0, two remain and both show their names; a single remaining course shows
                    // none.
                    Courses.Add(new CourseInfoDisplay()
                    {
                        ShowCourseName = validCourses.Count > 1,
                        CourseName = c.Name,
                        Par = c.Par,
                        Rating = c.Rating,
                        Slope = c.Slope,
                        Yards = c.Yards
                    });
                }
            }
            // Raised in addition to the collection's own change events, so bindings to the Courses
            // property itself also refresh.
            OnPropertyChanged("Courses");
        }
    }
    /// <summary>
    /// Display form of one course's scorecard stats; each numeric setter raises the formatted
    /// string property built from it, which is what the view binds to.
    /// </summary>
    public class CourseInfoDisplay : ModelBase
    {
        private string _courseName;
        public string CourseName
        {
            get { return _courseName; }
            set
            {
                if (_courseName != value)
                {
                    _courseName = value;
                    OnPropertyChanged("CourseName");
                }
            }
        }

        private bool _showCourseName;
        public bool ShowCourseName
        {
            get { return _showCourseName; }
            set
            {
                if (_showCourseName != value)
                {
                    _showCourseName = value;
                    OnPropertyChanged("ShowCourseName");
                }
            }
        }

        private int _par;
        public int Par
        {
            get { return _par; }
            set
            {
                if (_par != value)
                {
                    _par = value;
                    // ParDisplay is built from Par, so setting Par announces ParDisplay.
                    OnPropertyChanged("ParDisplay");
                }
            }
        }

        private decimal _slope;
        public decimal Slope
        {
            get { return _slope; }
            set
            {
                if (_slope != value)
                {
                    _slope = value;
                    // Rating and Slope both feed RatingSlopeDisplay, so a change to either one
                    // announces it.
                    OnPropertyChanged("RatingSlopeDisplay");
                }
            }
        }

        private decimal _rating;
        public decimal Rating
        {
            get { return _rating; }
            set
            {
                if (_rating != value)
                {
                    _rating = value;
                    OnPropertyChanged("RatingSlopeDisplay");
                }
            }
        }

        private int _yards;
        public int Yards
        {
            get { return _yards; }
            set
            {
                if (_yards != value)
                {
                    _yards = value;
                    OnPropertyChanged("YardsDisplay");
                }
            }
        }

        public string ParDisplay
        {
            // For example Par 72 gives "72 Par"; Yards 6500 gives "6500 yards", without a
            // thousands separator.
            get { return $"{Par} Par"; }
        }
        public string YardsDisplay
        {
            get { return $"{Yards} yards"; }
        }
        public string RatingSlopeDisplay
        {
            // Rating gets one decimal place and slope none: Rating 71.8 and Slope 128 give
            // "71.8/128".
            get { return $"{Rating:0.0}/{Slope:0}"; }
        }

    }
}
