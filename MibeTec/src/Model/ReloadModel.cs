/*
 * Models choosing one reload package from a list. Each ReloadAmount knows its parent model, and
 * selecting one clears the others and updates the parent's NextEnabled flag. SelectedAmount is
 * looked up on each read, so it needs no bookkeeping of its own.
 */
using System.Collections.Generic;
using System.Linq;

namespace MibeTec.Model
{
    public class ReloadModel : ModelBase
    {
        private string _description;
        private decimal _FullBalance;
        private bool _NextEnabled;
        public List<ReloadAmount> ReloadAmounts { get; set; } = new List<ReloadAmount>();

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
        public decimal FullBalance
        {
            get { return _FullBalance; }
            set
            {
                if (_FullBalance != value)
                {
                    _FullBalance = value;
                    OnPropertyChanged("FullBalance");
                }
            }
        }
        public ReloadAmount SelectedAmount
        {
            get
            {
                // Returns null when nothing is selected. No change is raised for it, so readers
                // must query it again after a selection changes.
                return ReloadAmounts.FirstOrDefault(a => a.IsSelected);
            }
        }
        public bool NextEnabled
        {
            get { return _NextEnabled; }
            set
            {
                if (_NextEnabled != value)
                {
                    _NextEnabled = value;
                    OnPropertyChanged("NextEnabled");
                }
            }
        }
    }

    public class ReloadAmount : ModelBase
    {
        private  decimal _price;
        private  decimal _amount;
        private  bool _isSelected;

        public  int Id { get; set; }
        public  bool Expires { get; set; }
        public ReloadAmount(ReloadModel parentModel) : base()
        {
            // The parent is required: the IsSelected setter reads its ReloadAmounts and writes
            // NextEnabled.
            ParentModel = parentModel;
        }

        private ReloadModel ParentModel { get; set; }

        public decimal Price
        {
            get { return _price; }
            set
            {
                if (_price != value)
                {
                    _price = value;
                    OnPropertyChanged("Price");
                }
            }
        }
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                if (_amount != value)
                {
                    _amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    // The flag is stored before the siblings are cleared, so when each cleared
                    // sibling recomputes NextEnabled it already sees this item selected, and the
                    // flag stays true.
                    _isSelected = value;
                    if (IsSelected)
                    {
                        foreach (ReloadAmount amt in ParentModel.ReloadAmounts)
                        {
                            // Compared by reference, so only this instance is skipped; each
                            // sibling's own setter runs and raises its own change.
                            if (amt != this)
                                amt.IsSelected = false;
                        }
                        ParentModel.NextEnabled = true;
                    }
                    // On deselection, this line is what clears NextEnabled; for example,
                    // unselecting the only selected item sets it false.
                    ParentModel.NextEnabled = ParentModel.ReloadAmounts.Any(a => a.IsSelected);

                    OnPropertyChanged("IsSelected");
                }
            }
        }
    }
}
