namespace MibeTec.Droid
{
	using Android.App;
	using Android.Content;
	using ELMEREN.MibeTec.Models;
	using System.Globalization;
	/// <summary>
	/// Opens the device's map app at a place, named by the search text (spaces already '+').
	/// </summary>
	public class ShowMap : IShowMap
	{
		void IShowMap.ShowMap(decimal Latitude, decimal Longitude, string Search)
		{
			var uri = string.Format(CultureInfo.InvariantCulture, "geo:{0},{1}?q={2}", Latitude, Longitude, Search);
			var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
			intent.AddFlags(ActivityFlags.NewTask);
			Application.Context.StartActivity(intent);
		}
	}
}
