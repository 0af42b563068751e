using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific; // only contains iOS extension touches
using MibeTec.Controls;
using Xamarin.Forms.Xaml;

namespace MibeTec
{
    /// <summary>
    /// GlobalPadding static.
    /// </summary>
    public static class GlobalPaddingStatic
    {
        /// <summary>
        /// Applies the padding.
        /// </summary>
        /// <param name="page">Page.</param>
        public static void ApplyPadding(this ContentPage page)
        {
            // Skipped once the padding is set, which the first call does below.
            if (GlobalValues.Current.PagePaddingSet == false)
            {
                Thickness pad = page.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();

                // On iOS, an inset below 20 is raised to 20 so content clears the status bar;
                // other platforms keep the value as returned.
                if (pad.Top < 20 && Device.RuntimePlatform == Device.iOS) //has a bad result on Android
                {
                    pad.Top = 20;
                }

                // Only the top inset is kept; side and bottom spacing are cleared.
                pad.Bottom = 0;
                pad.Right = 0;
                pad.Left = 0;

                GlobalValues.Current.PagePadding = pad;
            } //if
        } //ApplyPadding()
    }
}
