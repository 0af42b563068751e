/*
 * Android service that receives Firebase messages, logs the sender and body, and forwards them to
 * the running app if one exists.
 */
namespace MibeTecAndroid

{
	using System;


	using Android.App;

	using Android.OS;

	using Android.Util;

	using Firebase.Messaging;

	[Service]

	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]

	public class GolfFirebaseMessagingService : FirebaseMessagingService

	{

		const string TAG = "MyFirebaseMsgService";

		public override void OnMessageReceived(RemoteMessage message)

		{

			Log.Debug(TAG, "From: " + message.From);

			// GetNotification() is null for data-only messages: they have no body to log or show.
			Log.Debug(TAG, "Notification Message Body: " + message.GetNotification()?.Body);

			// MyApp is set only in MainActivity.OnCreate, so until an activity has started,
			// messages are logged but not forwarded.
			if (MibeTecDroid.MainActivity.MyApp != null)
			{
				// Errors from the app are logged and swallowed, so a failing handler does not end
				// the messaging callback with an exception.
				try
				{
					// The second argument is true only when the message carried a notification
					// part.
					MibeTecDroid.MainActivity.MyApp.ReceiveNotification(message.GetNotification()?.Body, message.GetNotification() != null);
				}
				catch (Exception ex)
				{
					Log.Info("MyAppNotify", ex.Message);
				}
			}
		}
	}

}
