/*
 * Navigation renderer that replaces the activity's action bar icon with a transparent drawable
 * each time its element changes, so no app icon shows.
 */
using Android.App;

using Android.Content;

using Android.Graphics.Drawables;

using Android.OS;

using Xamarin.Forms;

using Xamarin.Forms.Platform.Android;


namespace TestNav.Droid

{
    public class CustomNavigationRenderer : NavigationRenderer

    {

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {

            base.OnElementChanged(e);

            RemoveAppIconFromActionBar();

        }

        private void RemoveAppIconFromActionBar()
        {

            // This expects Context to be an Activity that has an action bar.
            ActionBar actionBar = ((Activity)Context).ActionBar;

            actionBar.SetIcon(new ColorDrawable(Xamarin.Forms.Color.Transparent.ToAndroid())); // replace it with an empty icon

        }

    }

}
