using System;
using Xamarin.Forms;

namespace MibeTec.Controls
{
    /// <summary>
    /// GestureFrame
    /// Because views like Xamarin.Forms.Frame don't support Pan Gesture. This class wraps the content in a ContentView
    /// that captures gestures so you may perform the Pan action easier.
    /// </summary>
    /// <example>
    ///      <GestureFrame
    /// SwipeLeft="tileView_SwipeLeft">
    /// <Frame BackgroundColor="White"
    /// HasShadow="True">
    /// <StackLayout 
    /// HorizontalOptions="Fill"
    /// VerticalOptions="Fill"
    /// Orientation="Horizontal"
    /// Spacing="0">
    /// </StackLayout>
    /// </Frame>
    /// </GestureFrame>
    /// </example>
    public class GestureFrame : ContentView
    {
        double totalMovement;
        double totalScrolled;
        /// <summary>
        /// The pan and tap recognizers sit on this ContentView, so gestures on a wrapped Frame
        /// still reach it.
        /// </summary>
        public GestureFrame()
        {
            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += PanGesture_PanUpdated;

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TapGesture_Tapped;
            GestureRecognizers.Add(panGesture);
            GestureRecognizers.Add(tapGesture);
        }
        private bool processingSwipe
        {
            get;
            set;
        }


        void TapGesture_Tapped(object sender, EventArgs e)
        {
            // Every pan update sets this flag. A tap that arrives while it is set is taken as the
            // end of a pan, and the flag is cleared instead of raising Tapped.
            if (processingSwipe)
            {
                processingSwipe = false;
                return;
            }
            OnTapped();
        }

        void PanGesture_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            processingSwipe = true;
            if (e.StatusType == GestureStatus.Started)
            {
                // Totals reset at each new pan so a previous gesture cannot tilt the direction.
                totalMovement = 0.0;
                totalScrolled = 0.0;
            }
            if (e.StatusType == GestureStatus.Running)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Only iOS raises ScrollUpdated. Y is negated, so dragging upward reports a
                    // positive offset.
                    ScrollUpdated?.Invoke(sender,new ScrolledEventArgs(x:0, y: (e.TotalY * -1)));
                }
                totalMovement += e.TotalX;
                totalScrolled += e.TotalY;
            }
            if (e.StatusType == GestureStatus.Completed || e.StatusType == GestureStatus.Canceled)
            {
                // This counts as a swipe only when sideways movement is nonzero and at least as
                // large as vertical movement; ties count as swipes. A canceled pan is judged the
                // same way as a completed one.
                if (totalMovement == 0 || System.Math.Abs(totalMovement) < System.Math.Abs(totalScrolled))
                {
                    processingSwipe = false;
                    return;
                }
                ProcessSwipe();
            }
        }

        void ProcessSwipe()
        {
            // The swipe is done, so the next tap is a tap of its own.
            processingSwipe = false;
            // Negative sideways movement means a left swipe and positive means a right swipe.
            if (totalMovement < 0)
            {
                OnSwipeLeft();
            }

            if (totalMovement > 0)
            {
                OnSwipeRight();

            }
            totalMovement = 0;
        }

        /// <summary>
        /// Occurs when [swipe left].
        /// </summary>
        public event EventHandler SwipeLeft;

        /// <summary>
        /// Occurs when [swipe right].
        /// </summary>
        public event EventHandler SwipeRight;

        /// <summary>
        /// Occurs when [tapped].
        /// </summary>
        public event EventHandler Tapped;

        public event EventHandler<ScrolledEventArgs> ScrollUpdated;

        public void OnTapped()
        {
            // Handlers of Tapped, SwipeLeft and SwipeRight receive null, not an EventArgs
            // instance.
            Tapped?.Invoke(this, null);
        }


        /// <summary>
        /// Called when [swipe left].
        /// </summary>
        public void OnSwipeLeft()
        {

            SwipeLeft?.Invoke(this, null);

        }

        /// <summary>
        /// Called when [swipe right].
        /// </summary>
        public void OnSwipeRight()
        {

            SwipeRight?.Invoke(this, null);

        }


    }
}
