/*
 * Holds one start time and its player count for a list row. Changing the count also announces the
 * formatted PlayerCountText.
 */
using System;

namespace MibeTec.Model
{
    public class TeeTimeStartTime : ModelBase
    {
        DateTime _StartTime;
        public DateTime StartTime
        {
            get { return _StartTime; }
            set
            {
                if (_StartTime != value)
                {
                    _StartTime = value;
                    OnPropertyChanged("StartTime");
                }
            }
        }

        int _PlayerCount;
        public int PlayerCount
        {
            get { return _PlayerCount; }
            set
            {
                if (_PlayerCount != value)
                {
                    _PlayerCount = value;
                    OnPropertyChanged("PlayerCount");
                    // PlayerCountText has no field of its own, so it is announced with the count
                    // it reads.
                    OnPropertyChanged("PlayerCountText");
                }
            }
        }
        public string PlayerCountText
        {
            // A count of 3 reads "(3 Players)"; the word stays the same for a count of one.
            get { return $"({PlayerCount} Players)"; }
        }

    }
}
