/*
 * A tappable tile that shows one reload offer's amount and price, with an optional expiring-bonus
 * line, and colours itself by whether it is selected. Each of the four bindable properties calls
 * Refresh when its value changes, and Refresh rewrites every label's text and colour from the
 * current values. The constructor builds the labels before it calls Refresh once, so the defaults
 * show at once. A tap only ever sets IsSelected to true, so clearing the other tiles is left to
 * whatever is bound to IsSelected.
 */
using System;
using Xamarin.Forms;

namespace MibeTec.Controls
{
    /// <summary>
    /// One reload offer as a tile: the amount loaded, the price paid and, when its bonus expires, a
    /// label that says so. A tap selects it; IsSelected binds two-way, so the model hears of it.
    /// </summary>
    public class ReloadAmount : ContentView
    {
        public static readonly BindableProperty AmountProperty =
            BindableProperty.Create(
                propertyName: "Amount",
                returnType: typeof(decimal),
                declaringType: typeof(ReloadAmount),
                defaultValue: 0.0M,
                propertyChanged: (bindable, oldValue, newValue) => ((ReloadAmount)bindable).Refresh());

        public static readonly BindableProperty PriceProperty =
            BindableProperty.Create(
                propertyName: "Price",
                returnType: typeof(decimal),
                declaringType: typeof(ReloadAmount),
                defaultValue: 0.0M,
                propertyChanged: (bindable, oldValue, newValue) => ((ReloadAmount)bindable).Refresh());

        /// <summary>
        /// Two-way by default, so the value a tap sets flows back to a bound model property even
        /// when the binding names no mode.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(
                propertyName: "IsSelected",
                returnType: typeof(bool),
                declaringType: typeof(ReloadAmount),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((ReloadAmount)bindable).Refresh());

        public static readonly BindableProperty ExpiresProperty =
            BindableProperty.Create(
                propertyName: "Expires",
                returnType: typeof(bool),
                declaringType: typeof(ReloadAmount),
                defaultValue: false,
                propertyChanged: (bindable, oldValue, newValue) => ((ReloadAmount)bindable).Refresh());

        private readonly Label amountLabel;
        private readonly Label priceLabel;
        private readonly Label expiresLabel;

        public ReloadAmount()
        {
            amountLabel = new Label { FontSize = 24, HorizontalTextAlignment = TextAlignment.Center };
            priceLabel = new Label { FontSize = 14, HorizontalTextAlignment = TextAlignment.Center };
            expiresLabel = new Label { Text = "Expiring Bonus", FontSize = 12, HorizontalTextAlignment = TextAlignment.Center };
            Padding = new Thickness(15, 10);
            Content = new StackLayout
            {
                Spacing = 2,
                Children = { amountLabel, priceLabel, expiresLabel }
            };
            // A tap on a tile that is already selected sets the same value, which raises no change
            // and so no Refresh.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsSelected = true) });
            Refresh();
        }

        public decimal Amount
        {
            get { return (decimal)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }

        public decimal Price
        {
            get { return (decimal)GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool Expires
        {
            get { return (bool)GetValue(ExpiresProperty); }
            set { SetValue(ExpiresProperty, value); }
        }

        /// <summary>
        /// A selected tile is white with black text; the others are dim with white text.
        /// </summary>
        private void Refresh()
        {
            // Returns when the labels do not exist yet, so a property change before the
            // constructor has built them cannot fail.
            if (amountLabel == null)
                return;
            // "c" formats in the thread's currency style: under en-US, an Amount of 25 shows as
            // "$25.00".
            amountLabel.Text = Amount.ToString("c");
            // A Price of 20 shows as "for $20.00" under en-US.
            priceLabel.Text = "for " + Price.ToString("c");
            expiresLabel.IsVisible = Expires;

            // Every label gets the same text colour, picked from IsSelected alone.
            var textColor = IsSelected ? Color.Black : Color.White;
            BackgroundColor = IsSelected ? Color.White : Color.FromHex("#50000000");
            amountLabel.TextColor = textColor;
            priceLabel.TextColor = textColor;
            expiresLabel.TextColor = textColor;
        }
    }
}
