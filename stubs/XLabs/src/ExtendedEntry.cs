// Stands in for XLabs.Forms.Controls.ExtendedEntry (package XLabs.Forms): an Entry with a
// placeholder colour, which here sets Forms' own Entry.PlaceholderColor.
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
	public class ExtendedEntry : Entry
	{
		public static readonly BindableProperty PlaceholderTextColorProperty =
			BindableProperty.Create(
				propertyName: "PlaceholderTextColor",
				returnType: typeof(Color),
				declaringType: typeof(ExtendedEntry),
				defaultValue: Color.Default,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					((Entry)bindable).PlaceholderColor = (Color)newValue;
				});

		public Color PlaceholderTextColor
		{
			get { return (Color)GetValue(PlaceholderTextColorProperty); }
			set { SetValue(PlaceholderTextColorProperty, value); }
		}
	}
}
