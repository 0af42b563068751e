/*
 * A bindable add-on product row whose plus and minus commands walk it through unselected, selected
 * at some quantity, and back to unselected. Quantity, Selected, EffectivePrice and the limits feed
 * two shared steps: ResetPlusMinus sets the button enabled flags, and RecomputeTotalPrice sets
 * TotalPrice. Derived display properties (text colours, QtyPrice, DisplayQuantity) have empty
 * setters and get their values only from their getters, so each setter that changes a source value
 * also raises the derived names.
 */
using Xamarin.Forms;
using System.Windows.Input;
using ELMEREN.MibeTec.Models;

namespace MibeTec.Model
{
    public class AddOnsProduct : ModelBase
    {
        private bool _PlusEnabled;
        public ICommand PlusClicked { get; set; }
        public ICommand MinusClicked { get; set; }
        public AddOnsProduct()
        {
            PlusClicked = new Command(OnPlusClicked);
            MinusClicked = new Command(OnMinusClicked);
        }

        /// <summary>
        /// The first tap only selects, keeping the current quantity; later taps add one until
        /// MaxQuantity. With Min 1, Max 3 and Quantity 1, taps go: selected at 1, then 2, then 3,
        /// then no change.
        /// </summary>
        public void OnPlusClicked()
        {
            if (!Selected)
                Selected = true;
            else if (Quantity < MaxQuantity)
                Quantity++;
        }

        /// <summary>
        /// Counts down to MinQuantity, and a tap at MinQuantity deselects instead. From 2 with Min
        /// 1: 1, then unselected with TotalPrice 0.
        /// </summary>
        public void OnMinusClicked()
        {
            if (Quantity > MinQuantity)
                Quantity--;
            else
                Selected = false;
        }
        /// <summary>
        /// PlusTextColor is derived from this flag, so both names are raised together.
        /// </summary>
        public bool PlusEnabled
        {
            get { return _PlusEnabled; }
            set
            {
                if (_PlusEnabled != value)
                {
                    _PlusEnabled = value;
                    OnPropertyChanged("PlusEnabled");
                    OnPropertyChanged("PlusTextColor");
                }
            }
        }
        private bool _MinusEnabled;
        /// <summary>
        /// MinusTextColor depends on this flag and is raised with it.
        /// </summary>
        public bool MinusEnabled
        {
            get { return _MinusEnabled; }
            set
            {
                if (_MinusEnabled != value)
                {
                    _MinusEnabled = value;
                    OnPropertyChanged("MinusEnabled");
                    OnPropertyChanged("MinusTextColor");
                }
            }
        }

        /// <summary>
        /// A disabled button keeps white text at half opacity; enabled it is fully opaque white.
        /// </summary>
        public Color PlusTextColor
        {
            get { return PlusEnabled ? Color.White : Color.White.MultiplyAlpha(0.5); }
            set {  }
        }
        
        public Color MinusTextColor
        {
            get { return MinusEnabled ? Color.White : Color.White.MultiplyAlpha(0.5); }
            set {  }
        }

        private int _ProductId;
        public int ProductId
        {
            get { return _ProductId; }
            set {
                if (_ProductId != value)
                {
                    _ProductId = value;
                    OnPropertyChanged("ProductId");
                }
            }
        }

        string _ProductName;
        public string ProductName
        {
            get { return _ProductName; }
            set
            {
                if (_ProductName != value)
                {
                    _ProductName = value;
                    OnPropertyChanged("ProductName");
                }
            }
        }

        string _ProductDescription;
        public string ProductDescription
        {
            get { return _ProductDescription; }
            set
            {
                if (_ProductDescription != value)
                {
                    _ProductDescription = value;
                    OnPropertyChanged("ProductDescription");
                }
            }
        }

        string _DisplayOriginalPrice;
        public string DisplayOriginalPrice
        {
            get { return _DisplayOriginalPrice; }
            set
            {
                if (_DisplayOriginalPrice != value)
                {
                    _DisplayOriginalPrice = value;
                    OnPropertyChanged("DisplayOriginalPrice");
                }
            }
        }

        string _DisplayPrice;
        public string DisplayPrice
        {
            get { return _DisplayPrice; }
            set
            {
                if (_DisplayPrice != value)
                {
                    _DisplayPrice = value;
                    OnPropertyChanged("DisplayPrice");
                }
            }
        }

        /// <summary>
        /// TotalPrice is recomputed before EffectivePrice is raised, so listeners see the new total
        /// when they respond.
        /// </summary>
        decimal _EffectivePrice;
        public decimal EffectivePrice
        {
            get { return _EffectivePrice; }
            set
            {
                if (_EffectivePrice!= value)
                {
                    _EffectivePrice = value;
                    RecomputeTotalPrice();
                    OnPropertyChanged("EffectivePrice");
                }
            }
        }

        decimal _TotalPrice;
        /// <summary>
        /// QtyPrice reads TotalPrice, so it is raised here; a change in EffectivePrice reaches
        /// QtyPrice only through this setter.
        /// </summary>
        public decimal TotalPrice
        {
            get { return _TotalPrice; }
            set
            {
                if (_TotalPrice != value)
                {
                    _TotalPrice = value;
                    OnPropertyChanged("TotalPrice");
                    OnPropertyChanged("QtyPrice");
                }
            }
        }

        /// <summary>
        /// Selected with Quantity 2 and EffectivePrice 12.5 gives "(2X$12.5) " followed by
        /// TotalPrice in the current culture's currency format, such as "$25.00 " under US
        /// settings.
        /// </summary>
        public string QtyPrice
        {
            get { return "("+ DisplayQuantity + "X" + EffectivePrice.ToString("$0.##") + ") " + TotalPrice.ToString("c") + " " ;}
            set { }
        }

        int _Quantity;
        /// <summary>
        /// A quantity change moves both the button states and the total, because both read
        /// Quantity.
        /// </summary>
        public int Quantity
        {
            get { return _Quantity; }
            set
            {
                if (_Quantity!= value)
                {
                    _Quantity = value;
                    OnPropertyChanged("Quantity");
                    OnPropertyChanged("DisplayQuantity");
                    ResetPlusMinus();
                    RecomputeTotalPrice();
                }
            }
        }
        /// <summary>
        /// An unselected product shows "0" whatever Quantity holds; a selected Quantity of 0 shows
        /// an empty string, because the "###" format leaves out zero digits.
        /// </summary>
        public string DisplayQuantity
        {
            get { return !Selected ? "0" : Quantity.ToString("###"); }
            set { }
        }

        bool _Selected;
        /// <summary>
        /// Selecting or deselecting changes the plus/minus states and the total before Selected and
        /// DisplayQuantity are raised.
        /// </summary>
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                if (_Selected!= value)
                {
                    _Selected = value;
                    ResetPlusMinus();
                    RecomputeTotalPrice();
                    OnPropertyChanged("Selected");
                    OnPropertyChanged("DisplayQuantity");
                }
            }
        }
        int _MinQuantity;
        /// <summary>
        /// A new limit can change whether plus is enabled, so the button states are reset.
        /// </summary>
        public int MinQuantity
        {
            get { return _MinQuantity; }
            set
            {
                if (_MinQuantity!= value)
                {
                    _MinQuantity = value;
                    ResetPlusMinus();
                    OnPropertyChanged("MinQuantity");
                }
            }
        }

        int _MaxQuantity;
        public int MaxQuantity
        {
            get { return _MaxQuantity; }
            set
            {
                if (_MaxQuantity!= value)
                {
                    _MaxQuantity = value;
                    ResetPlusMinus();
                    OnPropertyChanged("MaxQuantity");
                }
            }
        }

        string _Message;
        public string Message
        {
            get { return _Message; }
            set
            {   
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged("Message");   
                }
            }
        }
        
        /// <summary>
        /// Plus stays enabled unless the product is selected and at MaxQuantity; minus is enabled
        /// whenever the product is selected, since a tap at the minimum deselects it.
        /// </summary>
        private void ResetPlusMinus()
        {
            PlusEnabled = Quantity != MaxQuantity || !Selected;
            MinusEnabled = Selected;
        }

        /// <summary>
        /// An unselected product always totals 0 whatever its quantity; otherwise Quantity 3 at
        /// 4.50 gives 13.50.
        /// </summary>
        private void RecomputeTotalPrice()
        {
            if (Selected)
                TotalPrice = Quantity * EffectivePrice;
            else
                TotalPrice = 0.00m;
        }
    }
}
