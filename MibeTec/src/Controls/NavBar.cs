/*
 * Builds a navigation header in code: a 44-unit-high bar with a back image on the left, a centered
 * title, a forward text label in the right quarter, and a thin translucent white divider below.
 * The public properties write straight through to child views created in the constructor, so the
 * views exist before any setter runs. A tap on the back image calls GoBack, which raises
 * BackPressed and then pops the page from the Navigation of the parent StackLayout, modally when
 * IsModal is set. A tap on the forward label calls GoForward, which runs ForwardCommand. Disabled
 * stops both of these paths.
 */
using System;
using Xamarin.Forms;

namespace MibeTec.Controls
{
    public class NavBar : ContentView
    {
        /// <summary>
        /// Root vertical stack that holds the header and then the divider; the constructor assigns
        /// it to Content.
        /// </summary>
        StackLayout layout;
        private Label titleLabel;
        private StackLayout backButton;
        private bool _showBackButton;

        private StackLayout forwardButton;
        private bool _showForwardButton;

        private String _title = "";
        /// <summary>
        /// The setter pushes the text into titleLabel, so each assignment replaces what the label
        /// shows.
        /// </summary>
        public String PageTitle {
            get { return _title; }
            set {
                _title = value;
                titleLabel.Text = value;
            }
        }

        /// <summary>
        /// Both visibility flags default to false, so the back and forward buttons start hidden
        /// until a caller sets them.
        /// </summary>
        public bool ShowBackButton {
            get { return _showBackButton; }
            set { _showBackButton = value;
                backButton.IsVisible = value;
            }
        }

        public bool ShowForwardButton {
            get { return _showForwardButton; }
            set { _showForwardButton = value;
                forwardButton.IsVisible = value;
            }
        }

        private bool _disabled { get; set; }

        /// <summary>
        /// Only GoForward and GoBack read this; it blocks their actions but does not change how the
        /// buttons look.
        /// </summary>
        public bool Disabled {
            get { return _disabled; }
            set { _disabled = value; }
        }

        private TapGestureRecognizer forwardTap { get; set; }
        private System.Windows.Input.ICommand _forwardCommand;

        /// <summary>
        /// GoForward executes this with a null parameter; if it is left null, forward taps do
        /// nothing.
        /// </summary>
        public System.Windows.Input.ICommand ForwardCommand {
            get { return _forwardCommand; }
            set { _forwardCommand = value; }
        }

        private String _forwardText = "Next";
        private Label forwardLabel;
        /// <summary>
        /// Defaults to "Next"; the constructor copies it into forwardLabel, and the setter keeps
        /// the two in step afterwards.
        /// </summary>
        public String ForwardText {
            get { return _forwardText; }
            set {
                _forwardText = value;
                forwardLabel.Text = value;
            }
        }

        /// <summary>
        /// GoBack reads this to choose between PopModalAsync and PopAsync.
        /// </summary>
        public bool IsModal { get; set; }

        public NavBar ()
        {
            layout = new StackLayout () {
                Padding = new Thickness (0.0),
                Spacing = 0.0,
                BackgroundColor = Color.Transparent,
            };

            var header = new RelativeLayout () {
                Padding = new Thickness (0.0),
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 44,
            };

            backButton = new StackLayout () {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness (15, 0, 0, 0),
                Spacing = 0.0,
                IsVisible = ShowBackButton,
            };

            Image backImage = new Image { 
                Source = ImageSource.FromResource ("MibeTec.Resources.back.png"),
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 44,
                WidthRequest = 44,
                Aspect = Aspect.Fill
            };
                
            backButton.Children.Add (backImage);

            // Placed at the top-left and sized to the header's full width; only the image has the
            // tap recognizer, so taps elsewhere in this stack do nothing.
            header.Children.Add (backButton,
                Constraint.Constant (0),
                Constraint.Constant (0),
                Constraint.RelativeToParent ((p) => {
                    return p.Width;
                }),
                null);
            var backTap = new TapGestureRecognizer ();
            backTap.Command = new Command (GoBack);
            backImage.GestureRecognizers.Add (backTap);

            titleLabel = new Label {
                Text = PageTitle,
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            // InputTransparent lets taps pass through this full-width strip to the back button
            // that was added before it.
            var titleLayout = new StackLayout () {
                BackgroundColor = Color.Transparent,
                InputTransparent = true,
                Padding = new Thickness (0.0),
                Spacing = 0.0,
                Children = { 
                    titleLabel
                }
            };

            // A null x constraint places the strip at the left edge; with full width and centered
            // text, the title sits mid-bar, 8 units down.
            header.Children.Add (titleLayout, null, Constraint.Constant (8), Constraint.RelativeToParent ((p) => {
                return p.Width;
            }), null);

            forwardLabel = new Label { 
                Text = ForwardText,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End
            };
            forwardButton = new StackLayout () {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness (0, 4, 15, 0),
                Spacing = 0.0,
                IsVisible = ShowForwardButton,
                Children = { 
                    forwardLabel
                }
            };

            // Starts at 75% of the header width and takes the remaining 25%; on a 320-wide bar,
            // for example, it spans x 240 to 320, with the text right-aligned inside 15 units of
            // right padding.
            header.Children.Add (forwardButton, Constraint.RelativeToParent ((p) => {
                return p.Width * 0.75;
            }),
                Constraint.Constant (8),
                Constraint.RelativeToParent ((p) => {
                    return p.Width * 0.25;
                }),
                null);

            forwardTap = new TapGestureRecognizer ();
            forwardTap.Command = new Command (GoForward);
            forwardLabel.GestureRecognizers.Add (forwardTap);


            // A 1-unit white BoxView at half opacity draws the line under the header.
            var divider = new StackLayout () {
                Padding = new Thickness (0.0),
                Spacing = 0.0,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                Children = { 
                    new BoxView () {
                        Color = Color.White,
                        Opacity = 0.5,
                        HeightRequest = 1
                    }
                }
            };

            layout.Children.Add (header);
            layout.Children.Add (divider);
            Content = layout;
        }

        /// <summary>
        /// Does nothing when no command is set or when Disabled is true.
        /// </summary>
        public void GoForward ()
        {
            if (ForwardCommand != null && !Disabled)
                ForwardCommand.Execute (null);
        }

        public void GoBack ()
        {
            if (Disabled)
                return;
            // Listeners run before navigation starts, so the page is still on the stack when they
            // run.
            if (BackPressed != null)
                BackPressed.Invoke ();
            // The bar's direct parent must be a StackLayout; any other parent makes this cast
            // throw InvalidCastException, and a null parent throws NullReferenceException on the
            // Navigation read.
            var nav = ((StackLayout)Parent).Navigation;
            // The pop task is started but not awaited, so GoBack returns before the transition
            // finishes.
            if (IsModal)
                nav.PopModalAsync ();
            else
                nav.PopAsync ();
        }

        /// <summary>
        /// GoBack raises this on each back tap while Disabled is false, before the page is popped.
        /// </summary>
        public virtual event Action BackPressed;
    }
}
