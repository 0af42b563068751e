// Stands in for Android.OS (Mono.Android): the bundle, the build facts, and the main thread's
// message loop (Looper). Android runs an app's UI, life cycle and awaits on one main thread; here
// that is one thread that runs posted work in order and is the SynchronizationContext of all it
// runs, so awaits come back to it. The host can tell when the loop has settled (WaitIdle).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
	public class Bundle
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public ICollection<string> KeySet()
		{
			return values.Keys;
		}

		public string GetString(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public void PutString(string key, string value)
		{
			values[key] = value;
		}
	}

	public static class Build
	{
		public static string Manufacturer { get; } = "Generic";
	}

	/// <summary>
	/// The main thread's loop. Busy while work is queued or running, or while an async void
	/// method started on it (an event handler, OnAppearing) has not finished.
	/// </summary>
	public sealed class Looper : SynchronizationContext
	{
		public static Looper MainLooper { get; } = new Looper();

		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		readonly Thread thread;
		int pending;
		int operations;

		Looper()
		{
			// The phone's locale: en-US, whatever this machine's is.
			thread = new Thread(Loop) { IsBackground = true, Name = "main", CurrentCulture = new CultureInfo("en-US"), CurrentUICulture = new CultureInfo("en-US") };
			thread.Start();
		}

		/// <summary>
		/// What the work run on the loop threw (on Android each would end the app), oldest first.
		/// </summary>
		public List<Exception> Crashes { get; } = new List<Exception>();

		public bool IsCurrentThread
		{
			get { return Thread.CurrentThread == thread; }
		}

		public void Post(Action action)
		{
			Interlocked.Increment(ref pending);
			queue.Add(action);
		}

		/// <summary>
		/// Runs action on the loop and waits for it; what it throws is thrown here.
		/// </summary>
		public void Run(Action action)
		{
			if (IsCurrentThread)
			{
				action();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try { action(); }
					catch (Exception ex) { error = ex; }
					finally { done.Set(); }
				});
				done.Wait();
			}
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		public T Run<T>(Func<T> func)
		{
			T result = default(T);
			Run(() => { result = func(); });
			return result;
		}

		/// <summary>
		/// Waits until the loop is idle, seen twice 10 ms apart; false on timeout. Async void
		/// methods awaiting the user (a handler awaiting an alert's answer) may be left running:
		/// awaitingUser tells how many there may be.
		/// </summary>
		public bool WaitIdle(TimeSpan timeout, Func<int> awaitingUser = null)
		{
			var end = DateTime.UtcNow + timeout;
			int seen = 0;
			while (DateTime.UtcNow < end)
			{
				bool idle = Volatile.Read(ref pending) == 0 && Volatile.Read(ref operations) <= (awaitingUser == null ? 0 : awaitingUser());
				seen = idle ? seen + 1 : 0;
				if (seen == 2)
					return true;
				Thread.Sleep(10);
			}
			return false;
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			Post(() => d(state));
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			Run(() => d(state));
		}

		public override SynchronizationContext CreateCopy()
		{
			return this;
		}

		public override void OperationStarted()
		{
			Interlocked.Increment(ref operations);
		}

		public override void OperationCompleted()
		{
			Interlocked.Decrement(ref operations);
		}

		void Loop()
		{
			SetSynchronizationContext(this);
			foreach (var action in queue.GetConsumingEnumerable())
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					lock (Crashes)
						Crashes.Add(ex);
				}
				finally
				{
					Interlocked.Decrement(ref pending);
				}
			}
		}
	}
}
