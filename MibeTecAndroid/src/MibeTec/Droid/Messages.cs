namespace MibeTec.Droid
{
	using Android.App;
	using Android.Content;
	using ELMEREN.MibeTec.Models;
	/// <summary>
	/// Opens the device's email or messaging app with the text filled in.
	/// </summary>
	public class Messages : IMessages
	{
		public void SendEmail(string Subject, string Body)
		{
			var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:"));
			intent.PutExtra(Intent.ExtraSubject, Subject);
			intent.PutExtra(Intent.ExtraText, Body);
			intent.AddFlags(ActivityFlags.NewTask);
			Application.Context.StartActivity(intent);
		}

		public void SendSMS(string Subject, string Body)
		{
			// A text has no subject line, so only the body is handed over.
			var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("smsto:"));
			intent.PutExtra("sms_body", Body);
			intent.AddFlags(ActivityFlags.NewTask);
			Application.Context.StartActivity(intent);
		}
	}
}
