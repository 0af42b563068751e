/*
 * Holds an account balance, the part of it that is expiring, and a list of dated expiring amounts
 * for display. The display name feeds a computed balance label, so changing the name also raises
 * the label.
 */
using System;
using System.Collections.ObjectModel;

namespace MibeTec.Model
{
    public class ExpiringBalancesModel : ModelBase
    {
        private decimal _accountBalance;
        private decimal _ExpiringBalance;
        private string _MibeTecDisplayName;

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
        public decimal ExpiringBalance
        {
            get { return _ExpiringBalance; }
            set
            {
                if (_ExpiringBalance != value)
                {
                    _ExpiringBalance = value;
                    OnPropertyChanged("ExpiringBalance");
                }
            }
        }
        public string MibeTecDisplayName
        {
            get { return _MibeTecDisplayName; }
            set
            {
                if (_MibeTecDisplayName != value)
                {
                    _MibeTecDisplayName = value;
                    OnPropertyChanged("MibeTecDisplayName");
                    OnPropertyChanged("MibeTecBalanceLabel");
                }
            }
        }
        /// <summary>
        /// With display name "Gold" this reads "My $Gold Balance"; a null name gives "My $ Balance"
        /// because string concatenation treats null as empty.
        /// </summary>
        public string MibeTecBalanceLabel
        {
            get { return "My $" + MibeTecDisplayName + " Balance"; }
        }
        /// <summary>
        /// One entry per expiration date, each holding the amount that expires then.
        /// </summary>
        public ObservableCollection<ExpiringBalancesDetailModel> Balances { get; set; } = new ObservableCollection<ExpiringBalancesDetailModel>();

    }
    /// <summary>
    /// Plain data item with no change notification, so edits after it is added to a bound list do
    /// not refresh the view.
    /// </summary>
    public class ExpiringBalancesDetailModel
    {
        public DateTime ExpirationDate { get; set; }
        public decimal Balance { get; set; }
    }
    
}
