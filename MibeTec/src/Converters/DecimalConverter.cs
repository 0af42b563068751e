using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MibeTec.Converters
{
	public class DecimalConverter:TypeConverter
	{
		public override bool CanConvertFrom(Type sourceType)
		{
			if (sourceType == typeof(string)){
				return true; //It is a string, Host this type converter.
			}
			return false; // it is not a string, don't host this type converter and let another choose.
		}

		/// <summary>
		/// Unparsable, null or empty text becomes 0 because TryParse's result is ignored; parsing
		/// uses the invariant culture, as XAML writes its values.
		/// </summary>
		public override object ConvertFromInvariantString(string value)
		{
			decimal a = 0.0m;
			decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out a);
			return a;
		}
	}
}
