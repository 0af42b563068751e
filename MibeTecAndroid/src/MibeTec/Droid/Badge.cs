namespace MibeTec.Droid
{
	using Android.App;
	using Android.Content;
	using ELMEREN.MibeTec.Models;
	/// <summary>
	/// Shows a count on the app's launcher icon, through the badge broadcast launchers listen to.
	/// </summary>
	public class Badge : ISetBadge
	{
		public void SetBadge(int number)
		{
			var intent = new Intent("android.intent.action.BADGE_COUNT_UPDATE");
			intent.PutExtra("badge_count", number);
			Application.Context.SendBroadcast(intent);
		}
	}
}
