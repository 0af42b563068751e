/*
 * Builds a dialog header: a 44-unit-high bar on a 60%-opaque black strip, with a close image at
 * the left and a centred title overlaid on it. The constructor creates every child, so the
 * PageTitle setter can write straight into the label. Tapping the close area calls CloseDialog,
 * which pops the current modal page through the parent's Navigation.
 */
using Xamarin.Forms;

namespace MibeTec.Controls
{
    public class DialogBar : ContentView
    {
        private Label titleLabel;
        private StackLayout closeButton;
        private StackLayout layout;

        /// <summary>
        /// The setter stores the value and pushes it into titleLabel at once, so later title
        /// changes show up without a rebuild.
        /// </summary>
        public string PageTitle
        {
            get { return _title; }
            set { 
                _title = value;
                titleLabel.Text = value;
            }
        }

        /// <summary>
        /// Starts empty, so the label built in the constructor shows an empty title until PageTitle
        /// is set.
        /// </summary>
        private string _title = "";

	    public DialogBar()
	    {
	        layout = new StackLayout
	        {
	            Padding = 0,
	            Spacing = 0,
	            BackgroundColor = Color.Black.MultiplyAlpha(0.6)
	        };

	        var barLayout = new RelativeLayout()
	                        {
	                            Padding = 0,
	                            VerticalOptions = LayoutOptions.Start,
	                            HeightRequest = 44
	                        };
            closeButton = new StackLayout()
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(15,0,0,0),
                Spacing = 0
            };
	        var closeImage = new Image()
	                         {
	                             Source = ImageCatalog.Instance.GetImage("MibeTec.Resources.close.png"),
	                             HorizontalOptions = LayoutOptions.Start,
	                             HeightRequest = 44,
                                 WidthRequest  = 44,
	                             Aspect=Aspect.Fill
	                         };

            closeButton.Children.Add(closeImage);

	        // X is left unset (left edge), Y is 0, and the width follows the bar's width, so the
	        // tap recognizer on closeButton covers that whole row, not just the image.
	        barLayout.Children.Add(closeButton,
	                               null,
	                               Constraint.Constant(0),
	                               Constraint.RelativeToParent(p => { return p.Width; }),
	                               null);

            var closeTapRecognizer = new TapGestureRecognizer();
            closeTapRecognizer.Command = new Command(CloseDialog);

            closeButton.GestureRecognizers.Add(closeTapRecognizer);

	        titleLabel = new Label()
	                     {
	                         Text = PageTitle,
	                         FontSize = 20,
	                         HorizontalTextAlignment = TextAlignment.Center
	                     };


	        // The title bar is added after the close button and overlaps it, so InputTransparent
	        // lets taps pass through to the close button underneath.
	        var titleBar = new StackLayout()
	                       {
	                           BackgroundColor = Color.Transparent,
                               InputTransparent=true,
	                           Padding = 0,
	                           Spacing = 0,
	                           Children =
	                           {
	                               titleLabel
	                           }
	                       };


	        // The title starts 8 units down and spans the full width, so the centred text lines up
	        // with the middle of the bar.
	        barLayout.Children.Add(titleBar,
	                               null,
	                               Constraint.Constant(8),
	                               Constraint.RelativeToParent(p => { return p.Width; }),
                                   null);

            layout.Children.Add(barLayout);

	        Content = layout;
	    }

        /// <summary>
        /// Parent must be a StackLayout; under any other parent the cast throws
        /// InvalidCastException.
        /// </summary>
        public void CloseDialog()
        {
            ((StackLayout) Parent).Navigation.PopModalAsync();
        }
    }
}
