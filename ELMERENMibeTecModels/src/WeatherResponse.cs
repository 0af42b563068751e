/*
 * Cacheable response holding daily forecasts; each day stores highs and lows as integers and
 * derives Celsius versions when they are read.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class WeatherResponse : CacheableResponseBase
    {
        public List<WeatherDay> WeatherDays
        {
            get;
            set;
        }
    }

    public class WeatherDay
    {
        /// <summary>
        /// Integer arithmetic runs left to right, so the result truncates toward zero. For example,
        /// 75 gives 43*5=215 and then 215/9=23, dropping the .9. Likewise, 20 gives -12*5=-60 and
        /// then -60/9=-6.
        /// </summary>
        private int ConvertToCelcius ( int farenheit )
        {
            return (farenheit -32) * 5/9;
        }


        public DateTime Date
        {
            get;
            set;
        }

        public int HighTemp
        {
            get;
            set;
        }

        public int HighTempC
        {
            get
            {
                return ConvertToCelcius(HighTemp);
            }
        }

        public int LowTemp
        {
            get;
            set;
        }

        public int LowTempC
        {
            get
            {
                return ConvertToCelcius(LowTemp);
            }
        }

        public string WeatherIcon
        {
            get;
            set;
        }

        public string ConditionDescription
        {
            get;
            set;
        }

        public string Wind
        {
            get;
            set;
        }


    }
}
