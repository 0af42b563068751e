/*
 * Shows a decimal amount as two labels: the whole part, with the current culture's currency symbol
 * in front and a period after it, and the cents part in a smaller font pushed down by top padding.
 * Changes to Amount, FontSize or FontAttributes all lead to Refresh. Refresh recomputes the text,
 * size and padding properties and copies them onto the labels and stack that InitializeComponent
 * creates.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MibeTec.Controls{
    public partial class AmountDisplay : StackLayout
    {
        /// <summary>
        /// Two-way bindable with a default of zero, and every change re-renders the labels through
        /// Refresh.
        /// </summary>
        public static readonly BindableProperty AmountProperty =
            BindableProperty.Create(
                propertyName: "Amount",
                returnType: typeof(decimal),
                declaringType: typeof(AmountDisplay),
                defaultValue: 0.0M,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
               {
                   var control = (AmountDisplay)bindable;
                   control.Refresh();
               });
        /// <summary>
        /// Font size of the dollars part, default 30. The cents size and the padding are derived
        /// from it, so a change also goes through Refresh.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(
                propertyName: "FontSize",
                returnType: typeof(int),
                declaringType: typeof(AmountDisplay),
                defaultValue: 30,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                 {
                     var control = (AmountDisplay)bindable;
                     control.Refresh();
                 });
        private FontAttributes _attributes;

        public AmountDisplay()
        {
            // Must run before Refresh, because Refresh writes to the named labels and stack that
            // it creates.
            InitializeComponent();
            Refresh();
        }

        [TypeConverter(typeof(Converters.DecimalConverter))]
        public decimal Amount
        {
            get { return (decimal)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }

        public int FontSize
        {
            get { return (int)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }


        public string CashDollars
        {
            get{
                // Casting to int drops the fraction, so 12.75 gives the symbol, then "12.".
                return $"{CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol}{(int)this.Amount}.";
            }
            set { }
        }
        public string CashCents{
            get { 
                // The fraction times 100, formatted as two digits: 12.75 gives 0.75 * 100 = 75.00,
                // shown as "75".
                return $"{(this.Amount - (int)this.Amount) * 100:00}"; 
                }
            set { }
        }

        public int CentsFontSize
        {
            get { return (int)(FontSize * 0.6);}
            set {
                var n = (int)(value / 0.6);
                if (n != FontSize)
                    FontSize = n;
            }
        }

        public Thickness CentsPadding
        {
            get {
                // FontSize/30 is integer division, so the padding changes in steps. 30 gives
                // 1*3.4+2 = 5.4, rounded to 5. Any size below 30 gives 2. 60 gives 8.8, rounded to
                // 9.
                var bottom = (int)Math.Round((FontSize/30 * 3.4) + 2);
                return new Thickness(0,bottom,0,0); 
            }
            set {}
        }


        public FontAttributes FontAttributes
        {
            get { return _attributes; }
            set {
                // A plain field rather than a bindable property, so Refresh is called here by
                // hand, and only on a real change.
                if (_attributes != value)
                {
                    _attributes = value;
                    Refresh();
                }
            }
        }

        public void Refresh()
        {
            DollarsLabel.FontSize = FontSize;
            DollarsLabel.Text = CashDollars;
            DollarsLabel.FontAttributes = FontAttributes;

            CentsStack.Padding = CentsPadding;
            CentsLabel.FontSize = CentsFontSize;
            CentsLabel.Text = CashCents;
            CentsLabel.FontAttributes = FontAttributes;
        }

    }
}
