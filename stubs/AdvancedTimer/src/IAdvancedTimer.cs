// Stands in for AdvancedTimer.Forms.Plugin.Abstractions (package AdvancedTimer.Forms.Plugin): the
// timer Home's background slideshow gets through DependencyService. The platform implementation
// (AdvancedTimer.Forms.Plugin.Droid) belongs to the Android stand-in.
using System;

namespace AdvancedTimer.Forms.Plugin.Abstractions
{
	public interface IAdvancedTimer
	{
		/// <summary>
		/// Sets the timer up: e runs every interval milliseconds once started, again and again
		/// when autoReset, else once.
		/// </summary>
		void initTimer(int interval, EventHandler e, bool autoReset);

		void startTimer();

		void stopTimer();
	}
}
