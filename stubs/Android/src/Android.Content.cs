// Stands in for Android.Content, Android.Content.PM, Android.Content.Res and Android.Net
// (Mono.Android): the context with its resources, the intents the app sends to ask the device
// for something (dial, map, email, text, badge), and the manifest enums. A context keeps every
// intent it is asked to start or broadcast in Intents, in order, for the host to show or check.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Util;

namespace Android.Content
{
	public class Context
	{
		public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

		/// <summary>
		/// What the app asked the device to do, oldest first.
		/// </summary>
		public List<Intent> Intents { get; } = new List<Intent>();

		public void StartActivity(Intent intent)
		{
			lock (Intents)
				Intents.Add(intent);
		}

		public void SendBroadcast(Intent intent)
		{
			lock (Intents)
				Intents.Add(intent);
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000
	}

	public class Intent
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";

		public Intent(string action, Android.Net.Uri uri = null)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; }
		public Android.Net.Uri Data { get; }
		public ActivityFlags Flags { get; private set; }

		/// <summary>
		/// The extras, or null when none were put.
		/// </summary>
		public Bundle Extras { get; private set; }

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			(Extras ?? (Extras = new Bundle())).PutString(name, value);
			return this;
		}

		public Intent PutExtra(string name, int value)
		{
			return PutExtra(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// As Android prints an intent, with the extras spelt out.
		/// </summary>
		public override string ToString()
		{
			var extras = Extras == null ? "" : " extras={" + string.Join(", ", Extras.KeySet().Select(k => k + "=" + Extras.GetString(k))) + "}";
			return "Intent { act=" + Action + (Data == null ? "" : " dat=" + Data) + extras + " }";
		}
	}
}

namespace Android.Content.Res
{
	public class Resources
	{
		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Orientation = 0x80,
		ScreenSize = 0x400
	}

	public enum ScreenOrientation
	{
		Portrait = 1
	}
}

namespace Android.Net
{
	public class Uri
	{
		readonly string text;

		Uri(string text)
		{
			this.text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public override string ToString()
		{
			return text;
		}
	}
}
