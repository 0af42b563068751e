using MibeTec;
using XLabs.Forms.Controls;
using Xamarin.Forms;

namespace MibeTec.Controls
{
	/// <summary>
	/// Adds flags for a done or next keyboard button to the XLabs entry. This class only stores
	/// them.
	/// </summary>
	public class ExtendedEntry : XLabs.Forms.Controls.ExtendedEntry
	{
        public static readonly BindableProperty DoneButtonProperty =
     BindableProperty.Create(
         propertyName: "DoneButton",
         returnType: typeof(bool),
         declaringType: typeof(ExtendedEntry),
         defaultValue: false,
         defaultBindingMode: BindingMode.TwoWay,
         propertyChanged: (bindable, oldValue, newValue) =>
         {

         });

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
            get;
            set;
        }

        public bool DoneButton
        {
            get;
            // DoneButton starts true and NextButton starts false, so an entry with neither set
            // asks for done.
            set;
        } = true;




	}
}
