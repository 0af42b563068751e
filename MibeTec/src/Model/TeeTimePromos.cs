/*
 * Holds a promotion's id, code and description, with each setter raising a change only when the
 * value differs; OrderPromos reuses the same members unchanged.
 */
namespace MibeTec.Model
{
    public class TeeTimePromos : ModelBase
    {
        private int _Id;
        private string _PromoCode;
        private string _Description;
        public int Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// String comparison here is ordinal and case-sensitive, so a code differing only in letter
        /// case counts as a new value and is re-announced.
        /// </summary>
        public string PromoCode
        {
            get { return _PromoCode; }
            set
            {
                if (_PromoCode != value)
                {
                    _PromoCode = value;
                    OnPropertyChanged("PromoCode");
                }
            }
        }
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value)
                {
                    _Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Leaves all three members at their defaults: Id 0, and code and description null.
        /// </summary>
        public TeeTimePromos()
        {

        }
    }

    /// <summary>
    /// The promotion applied to a reload order; the same holder as a tee-time promotion.
    /// </summary>
    public class OrderPromos : TeeTimePromos
    {
    }
}
