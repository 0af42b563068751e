// Stands in for Xamarin.Forms.Forms of Xamarin.Forms.Platform.Android (package Xamarin.Forms,
// MonoAndroid): Init, which gives Forms what a platform must for it to run: the platform
// services (runtime platform Android, the main loop, timers, named sizes, an animation ticker),
// the system resources and the store of Application.Properties (kept for the process's life).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(global::Android.Content.Context activity, Bundle bundle)
		{
			Device.PlatformServices = new AndroidPlatformServices();
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
			DependencyService.Register<IDeserializer, Deserializer>();
			IsInitialized = true;
		}

		class AndroidPlatformServices : IPlatformServices
		{
			public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

			public string RuntimePlatform => Device.Android;

			public OSAppTheme RequestedTheme => OSAppTheme.Light;

			public void BeginInvokeOnMainThread(Action action)
			{
				Looper.MainLooper.Post(action);
			}

			public Ticker CreateTicker()
			{
				return new LooperTicker();
			}

			public Assembly[] GetAssemblies()
			{
				return AppDomain.CurrentDomain.GetAssemblies();
			}

			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
			{
				switch (size)
				{
					case NamedSize.Micro: return 10;
					case NamedSize.Medium: return 14;
					case NamedSize.Large: return 18;
					default: return 12;
				}
			}

			/// <summary>
			/// Runs callback on the main loop every interval until it returns false.
			/// </summary>
			public void StartTimer(TimeSpan interval, Func<bool> callback)
			{
				Timer timer = null;
				timer = new Timer(_ => Looper.MainLooper.Post(() =>
				{
					if (callback())
						timer.Change(interval, Timeout.InfiniteTimeSpan);
					else
						timer.Dispose();
				}), null, interval, Timeout.InfiniteTimeSpan);
			}

			public string GetHash(string input) => null;
			public string GetMD5Hash(string input) => null;
			public Color GetNamedColor(string name) => Color.Default;
			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);
			public IIsolatedStorageFile GetUserStoreForApplication() => null;
			public void OpenUriAction(Uri uri) { }
			public void QuitApplication() { }
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
		}

		/// <summary>
		/// Sends animation frames on the main loop about 60 times a second while animations run.
		/// </summary>
		class LooperTicker : Ticker
		{
			Timer timer;

			protected override void EnableTimer()
			{
				timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
			}

			protected override void DisableTimer()
			{
				timer?.Dispose();
				timer = null;
			}
		}

		class SystemResourcesProvider : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources()
			{
				return new ResourceDictionary();
			}
		}

		class Deserializer : IDeserializer
		{
			static IDictionary<string, object> saved;

			public Task<IDictionary<string, object>> DeserializePropertiesAsync()
			{
				lock (typeof(Deserializer))
					return Task.FromResult<IDictionary<string, object>>(saved == null ? null : new Dictionary<string, object>(saved));
			}

			public Task SerializePropertiesAsync(IDictionary<string, object> properties)
			{
				lock (typeof(Deserializer))
					saved = new Dictionary<string, object>(properties);
				return Task.CompletedTask;
			}
		}
	}
}
