/*
 * Draws a thin horizontal line between two transparent spacers stacked vertically, and stretches
 * it past the parent's horizontal padding. The constructor builds the three box views from the
 * backing-field defaults, and the property setters afterwards keep each backing field in step with
 * the box heights or line opacity. At layout time, the enclosing element's Padding is read through
 * dynamic binding to widen the drawn area.
 */
using System.Runtime.CompilerServices;

using Microsoft.CSharp.RuntimeBinder;

using Xamarin.Forms;

namespace MibeTec.Controls
{
	/// <summary>
	/// Horizontal Rule.
	/// </summary>
	public class HorizontalRule : ContentView
	{
		#region Property Backers

		/// <summary>
		/// These are the defaults the constructor reads: 5 units of space above and below, and a
		/// 1-unit line at half opacity.
		/// </summary>
		int _linePadding = 5;
		int _lineHeight = 1;
		double _lineOpacity = 0.5;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="MibeTec.Controls.HorizontalRule"/> class.
		/// </summary>
		public HorizontalRule()
		{
			var stackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };

            Spacer1 = new BoxView
            {
                Color = Color.Transparent,
                HeightRequest = LinePadding
            };

            Spacer2 = new BoxView
            {
                Color = Color.Transparent,
                HeightRequest = LinePadding
            };

            Line = new BoxView
            {
                Color = Color.White,
                Opacity = LineOpacity,
                HeightRequest = LineHeight
            };

			// The order of adding sets the vertical stack of spacer, line, spacer, so the line
			// sits between two equal gaps.
			stackLayout.Children.Add(Spacer1);
			stackLayout.Children.Add(Line);
			stackLayout.Children.Add(Spacer2);

			Content = stackLayout;
		}

		#endregion

		#region Proprties

		BoxView Spacer1;
		BoxView Spacer2;
		BoxView Line;

        public int LinePadding 
        {
            get { return _linePadding; }
            set
            {
                // Updates both spacers so the gaps above and below stay equal.
                _linePadding = value;
                Spacer1.HeightRequest = value;
                Spacer2.HeightRequest = value;
            }
        }

        public int LineHeight
        {
            get { return _lineHeight; }
            set
            {
                _lineHeight = value;
                Line.HeightRequest = value;
            }
        }

        public double LineOpacity
        {
            get { return _lineOpacity; }
            set
            {
                _lineOpacity = value;
                Line.Opacity = value;
            }
        }

		#endregion

		protected override void LayoutChildren (double x, double y, double width, double height)
		{
			// For example, with parent padding Left 10 and Right 10, a width of 300 at x 0 becomes
			// x -10 and width 320, so the line runs to the parent's edges.
			dynamic enclosing = Parent;
			dynamic enclosingPadding = enclosing.Padding;
			if (enclosingPadding != null)
			{
				Thickness padding = enclosingPadding;
				x -= padding.Left;
				width += padding.HorizontalThickness;
			}
			base.LayoutChildren (x, y, width, height);
		}
	}
}
