namespace MibeTec.Droid
{
	using Android.App;
	using Android.Content;
	using ELMEREN.MibeTec.Models;
	/// <summary>
	/// Opens the device's dialler with the number filled in.
	/// </summary>
	public class Phone : IPhone
	{
		public void CallPhone(string PhoneNumber)
		{
			var intent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + PhoneNumber));
			intent.AddFlags(ActivityFlags.NewTask);
			Application.Context.StartActivity(intent);
		}
	}
}
