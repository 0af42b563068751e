// Stands in for XLabs.Forms.ViewExtensions (package XLabs.Forms): sizes a view in inches on the
// screen, through the IDisplay registered with XLabs.Ioc.Resolver.
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace XLabs.Forms
{
	public static class ViewExtensions
	{
		/// <summary>
		/// Forms' own measure when no display is registered: 160 device-independent units an inch,
		/// Android's baseline density.
		/// </summary>
		const double BaselineDpi = 160;

		public static void SetHeightRequestInInches(this VisualElement view, double inches)
		{
			var display = Resolver.Resolve<IDisplay>();
			view.HeightRequest = display == null ? inches * BaselineDpi : inches * display.Ydpi / Scale(display);
		}

		public static void SetWidthRequestInInches(this VisualElement view, double inches)
		{
			var display = Resolver.Resolve<IDisplay>();
			view.WidthRequest = display == null ? inches * BaselineDpi : inches * display.Xdpi / Scale(display);
		}

		static double Scale(IDisplay display)
		{
			return display.Scale > 0 ? display.Scale : 1;
		}
	}
}
