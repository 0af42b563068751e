/*
 * Extends the XLabs entry control with two two-way bindable flags, DoneButton and NextButton,
 * which this class stores and exposes as properties without acting on them.
 */
using MibeTec;
using XLabs.Forms.Controls;
using Xamarin.Forms;

namespace MibeTec.Controls
{
	public class ExtendedEntry : XLabs.Forms.Controls.ExtendedEntry
	{
        /// <summary>
        /// Defaults to true, and nothing in this class reacts when it changes.
        /// </summary>
        public static readonly BindableProperty DoneButtonProperty =
     BindableProperty.Create(
         propertyName: "DoneButton",
         returnType: typeof(bool),
         declaringType: typeof(ExtendedEntry),
         defaultValue: true,
         defaultBindingMode: BindingMode.TwoWay,
         propertyChanged: (bindable, oldValue, newValue) =>
         {

         });

        /// <summary>
        /// Defaults to false, so without a binding only DoneButton is on.
        /// </summary>
        public static readonly BindableProperty NextButtonProperty =
BindableProperty.Create(
propertyName: "NextButton",
returnType: typeof(bool),
declaringType: typeof(ExtendedEntry),
defaultValue: false,
defaultBindingMode: BindingMode.TwoWay,
propertyChanged: (bindable, oldValue, newValue) =>
{

});

        public bool NextButton
        {
            get { return (bool)GetValue(NextButtonProperty); }
            set { SetValue(NextButtonProperty, value); }
        }

        public bool DoneButton
        {
            get { return (bool)GetValue(DoneButtonProperty); }
            set { SetValue(DoneButtonProperty, value); }
        }




	}
}
