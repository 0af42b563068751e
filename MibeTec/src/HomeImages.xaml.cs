/*
 * Shows one of the app model's background images as a modal page with no navigation bar and lets
 * the user cycle through them. Tapping and swiping left move forward, and swiping right moves
 * back. Each gesture queues SwitchBackground on the main thread. The current index lives in the
 * session's AppModel, so it carries over to other screens. It is also copied into the bound page
 * model. The close button pops this modal page.
 */
using System;
using System.Linq;

using Xamarin.Forms;

using XLabs.Forms;

using MibeTec.Controls;

using MibeTec.Model;

namespace MibeTec
{
    public partial class HomeImages : ContentPage
    {
        HomeImagesModel _model = null;
        public HomeImages(HomeImagesModel model)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            CloseButton.Command = new Command( GoBack );

            // Expects CurrentBackGround to already be a valid index into BackgroundImages when the
            // page is built.
            BackGroundImage.Source = ImageCatalog.Instance.GetImage( Session.MySession.AppModel.BackgroundImages[ Session.MySession.AppModel.CurrentBackGround ] );
            BackgroundArea.SwipeLeft += BackgroundArea_SwipeLeft;
            BackgroundArea.SwipeRight += BackgroundArea_SwipeRight;
            BackgroundArea.Tapped += BackgroundArea_Tap;

            CloseButton.SetHeightRequestInInches(.24);
            CloseButton.SetWidthRequestInInches( .44 );

            // Android overrides the 0.44 inch width set above with 0.5 inch; the height stays 0.24
            // inch.
            if (Device.RuntimePlatform == Device.Android)
            {
                CloseButton.SetWidthRequestInInches(.5);
            }
            // _model is only read by SwitchBackground, which runs from gestures after
            // construction, so assigning it here is early enough.
            _model = model;
            BindingContext = _model;
        }


        /// <summary>
        /// A tap advances exactly like a left swipe.
        /// </summary>
        void BackgroundArea_Tap(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread( () =>
                {
                    SwitchBackground( false );
                }
            );
        }

        void BackgroundArea_SwipeRight(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
                {
                    SwitchBackground( true );
                }
            );

        }

        void BackgroundArea_SwipeLeft(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
                {
                    SwitchBackground( false );
                }
            );
        }

        /// <summary>
        /// Moves the index with wrap-around and then shows that image. With 3 images, going back
        /// from 0 gives -1, which wraps to 2. Going forward from 2 gives 3, which wraps to 0.
        /// </summary>
        public void SwitchBackground( bool back = false )
        {
            if (back)
            {
                Session.MySession.AppModel.CurrentBackGround--;
                if (Session.MySession.AppModel.CurrentBackGround < 0)
                {
                    Session.MySession.AppModel.CurrentBackGround = Session.MySession.AppModel.BackgroundImages.Count - 1;
                }
            }
            else
            {
                Session.MySession.AppModel.CurrentBackGround++;
                if (Session.MySession.AppModel.CurrentBackGround >= Session.MySession.AppModel.BackgroundImages.Count)
                {
                    Session.MySession.AppModel.CurrentBackGround = 0;
                }
            }
            BackGroundImage.Source = ImageCatalog.Instance.GetImage(Session.MySession.AppModel.BackgroundImages[Session.MySession.AppModel.CurrentBackGround]);
            // Copying the index to the bound model lets bindings on this page follow the change.
            _model.CurrentBackground = Session.MySession.AppModel.CurrentBackGround;
        }

        public void GoBack()
        {
            // The pop task is not awaited, so GoBack returns before the page is actually removed.
            Navigation.PopModalAsync();
        }
    }
}
