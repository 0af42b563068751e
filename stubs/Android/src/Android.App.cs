// Stands in for Android.App (Mono.Android): the activity, service and application classes the
// Android head derives from or calls, and the manifest attributes it carries. There is no device
// here: the host (the handset, or a test) creates the activity and drives its life cycle through
// the Perform* methods, each run on the main loop as Android runs them on the main thread.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool Exported { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
	}

	public class ActionBar
	{
		public string TitleFormatted { get; set; }
		public Drawable Icon { get; private set; }

		public void SetIcon(Drawable icon)
		{
			Icon = icon;
		}
	}

	/// <summary>
	/// One screen of the app. It is the app's context too: what the app asks the device to do
	/// through it lands in Intents.
	/// </summary>
	public class Activity : Context
	{
		public Activity()
		{
			Application.Context = this;
		}

		/// <summary>
		/// The intent the activity was started with: the launcher's, with no extras.
		/// </summary>
		public Intent Intent { get; set; } = new Intent(Intent.ActionMain);

		public ActionBar ActionBar { get; } = new ActionBar();

		public bool IsFinishing { get; private set; }

		public void Finish()
		{
			IsFinishing = true;
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		/// <summary>
		/// The hardware back key; with nothing to go back to, the activity finishes.
		/// </summary>
		public virtual void OnBackPressed()
		{
			Finish();
		}

		public void PerformCreate(Bundle savedInstanceState) => Looper.MainLooper.Run(() => OnCreate(savedInstanceState));
		public void PerformStart() => Looper.MainLooper.Run(OnStart);
		public void PerformRestart() => Looper.MainLooper.Run(OnRestart);
		public void PerformResume() => Looper.MainLooper.Run(OnResume);
		public void PerformPause() => Looper.MainLooper.Run(OnPause);
		public void PerformStop() => Looper.MainLooper.Run(OnStop);
		public void PerformBackPressed() => Looper.MainLooper.Run(OnBackPressed);
	}

	public class Service : Context
	{
	}

	public class Application : Context
	{
		/// <summary>
		/// The app's context; here, the app's one activity.
		/// </summary>
		public static Context Context { get; internal set; }
	}
}
