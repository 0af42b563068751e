// Stands in for AdvancedTimer.Forms.Plugin.Droid (package AdvancedTimer.Forms.Plugin): the
// Android timer behind IAdvancedTimer. Init registers it with DependencyService; each tick runs
// the handler on the main loop.
using System;
using System.Threading;
using AdvancedTimer.Forms.Plugin.Abstractions;
using Android.OS;
using Xamarin.Forms;

namespace AdvancedTimer.Forms.Plugin.Droid
{
	public class AdvancedTimerImplementation : IAdvancedTimer
	{
		Timer timer;
		int interval;
		EventHandler handler;
		bool autoReset;

		public static void Init()
		{
			DependencyService.Register<IAdvancedTimer, AdvancedTimerImplementation>();
		}

		public void initTimer(int interval, EventHandler e, bool autoReset)
		{
			this.interval = interval;
			handler = e;
			this.autoReset = autoReset;
		}

		public void startTimer()
		{
			stopTimer();
			timer = new Timer(_ => Looper.MainLooper.Post(() => handler?.Invoke(this, EventArgs.Empty)), null, interval, autoReset ? interval : Timeout.Infinite);
		}

		public void stopTimer()
		{
			timer?.Dispose();
			timer = null;
		}
	}
}
