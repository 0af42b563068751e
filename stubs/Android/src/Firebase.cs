// Stands in for Firebase.Iid and Firebase.Messaging (Xamarin.Firebase.Iid and
// Xamarin.Firebase.Messaging): the push token and the services Firebase calls with a new token
// or a message. Here the host plays Firebase: it sets the token and calls the app's services.
using Android.App;

namespace Firebase.Iid
{
	public class FirebaseInstanceId
	{
		public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

		/// <summary>
		/// The device's push token; null until Firebase (the host) issues one.
		/// </summary>
		public string Token { get; set; }
	}

	public class FirebaseInstanceIdService : Service
	{
		public virtual void OnTokenRefresh()
		{
		}
	}
}

namespace Firebase.Messaging
{
	public class RemoteMessage
	{
		readonly Notification notification;

		/// <summary>
		/// A message from sender from; with a notification body, or data only when body is null.
		/// </summary>
		public RemoteMessage(string from, string body)
		{
			From = from;
			notification = body == null ? null : new Notification(body);
		}

		public string From { get; }

		public Notification GetNotification()
		{
			return notification;
		}

		public class Notification
		{
			public Notification(string body)
			{
				Body = body;
			}

			public string Body { get; }
		}
	}

	public class FirebaseMessagingService : Service
	{
		public virtual void OnMessageReceived(RemoteMessage message)
		{
		}
	}
}
