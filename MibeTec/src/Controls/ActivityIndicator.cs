using System;
using Xamarin.Forms;

namespace MibeTec.Controls
{
    /// <summary>
    /// A busy overlay: placed last in a page's root layout, it covers the whole page with a dimmed
    /// spinner while the page's model IsWaiting, and is hidden (letting taps through) otherwise.
    /// </summary>
    public class ActivityIndicator : ContentView
    {
        public ActivityIndicator()
        {
            BackgroundColor = Color.FromHex("#80000000");
            IsVisible = false;

            var spinner = new Xamarin.Forms.ActivityIndicator
            {
                Color = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            spinner.SetBinding(Xamarin.Forms.ActivityIndicator.IsRunningProperty, new Binding("IsWaiting") { FallbackValue = false });
            Content = spinner;

            // A binding context without IsWaiting leaves the overlay hidden.
            SetBinding(IsVisibleProperty, new Binding("IsWaiting") { FallbackValue = false });
        }

        /// <summary>
        /// Stretches over the parent: the whole of a RelativeLayout, or every row and column of a
        /// Grid.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent is RelativeLayout)
            {
                RelativeLayout.SetWidthConstraint(this, Constraint.RelativeToParent(p => p.Width));
                RelativeLayout.SetHeightConstraint(this, Constraint.RelativeToParent(p => p.Height));
            }
            else if (Parent is Grid grid)
            {
                Grid.SetRowSpan(this, Math.Max(1, grid.RowDefinitions.Count));
                Grid.SetColumnSpan(this, Math.Max(1, grid.ColumnDefinitions.Count));
            }
        }
    }
}
