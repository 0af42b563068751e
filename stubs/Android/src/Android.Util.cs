// Stands in for Android.Util (Mono.Android): the log (logcat; here the debug trace, unseen unless
// a debugger listens) and the display metrics of a 480 dpi phone screen.
namespace Android.Util
{
	public static class Log
	{
		public static void Debug(string tag, string msg)
		{
			System.Diagnostics.Debug.WriteLine("D/" + tag + ": " + msg);
		}

		public static void Debug(string tag, string format, params object[] args)
		{
			Debug(tag, string.Format(format, args));
		}

		public static void Info(string tag, string msg)
		{
			System.Diagnostics.Debug.WriteLine("I/" + tag + ": " + msg);
		}
	}

	public class DisplayMetrics
	{
		public int DensityDpi { get; set; } = 480;
		public float Xdpi { get; set; } = 480f;
		public float Ydpi { get; set; } = 480f;
	}
}
