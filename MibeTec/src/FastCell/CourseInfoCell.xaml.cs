/*
 * Fills a list cell's labels from a CourseInfoDisplay each time its binding context changes,
 * copying the values once rather than binding them.
 */
using MibeTec.Model;

using Xamarin.Forms;

namespace MibeTec.FastCell {

    public partial class CourseInfoCell : ViewCell {

        public CourseInfoCell () {
            InitializeComponent ();
        }

        protected override void OnBindingContextChanged () {
            base.OnBindingContextChanged ();

            var ci = BindingContext as CourseInfoDisplay;
            // A null or other-typed context leaves every label with its previous text and
            // visibility.
            if ( ci != null ) {
                CourseName.Text = ci.CourseName;
                ParDisplay.Text = ci.ParDisplay;
                RatesSlopeDisplay.Text = ci.RatingSlopeDisplay;
                YardsDisplay.Text = ci.YardsDisplay;
                CourseName.IsVisible = ci.ShowCourseName;
            }
        }
    }
}
