/*
 * Android service that Firebase calls when it issues a new instance ID token; the token is logged
 * and passed to the shared app's SetPushToken.
 */
namespace MibeTecAndroid
{
	using Android.App;
	using Android.Util;
	using Firebase.Iid;

	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class GolfFirebaseIIDService : FirebaseInstanceIdService
	{
		public override void OnTokenRefresh()
		{
			var refreshedToken = FirebaseInstanceId.Instance.Token;
			Log.Debug("FirebaseIID", "Refreshed token: " + refreshedToken);
			SendRegistrationToServer(refreshedToken);
		}
		// Declared async void, so the refresh callback returns without waiting for SetPushToken to
		// finish.
		async void SendRegistrationToServer(string token)
		{
			await MibeTec.App.CurrentApp.SetPushToken(token);
		}
	}
}
