// Stands in for XLabs.Platform.Device.AndroidDevice (XLabs.Platform's Android part): the phone
// the app runs on, here this machine: its name, its OS version, and an id that stays the same on
// this machine (made from its name, as Android's id is fixed per device).
using System;
using System.Security.Cryptography;
using System.Text;
using Android.Util;
using XLabs.Platform.Services;

namespace XLabs.Platform.Device
{
	public class AndroidDevice : IDevice
	{
		static readonly AndroidDevice current = new AndroidDevice();

		AndroidDevice()
		{
			var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
			Id = Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
			Name = Environment.MachineName;
			Manufacturer = Android.OS.Build.Manufacturer;
			FirmwareVersion = Environment.OSVersion.VersionString;
			Display = new AndroidDisplay(Android.App.Application.Context?.Resources.DisplayMetrics ?? new DisplayMetrics());
			Network = new AndroidNetwork();
		}

		public static IDevice CurrentDevice
		{
			get { return current; }
		}

		public string Id { get; }
		public string Name { get; }
		public string Manufacturer { get; }
		public string FirmwareVersion { get; }
		public IDisplay Display { get; }
		public INetwork Network { get; }

		class AndroidDisplay : IDisplay
		{
			readonly DisplayMetrics metrics;

			public AndroidDisplay(DisplayMetrics metrics)
			{
				this.metrics = metrics;
			}

			public double Xdpi => metrics.Xdpi;
			public double Ydpi => metrics.Ydpi;
			public double Scale => metrics.DensityDpi / 160.0;
		}

		class AndroidNetwork : INetwork
		{
		}
	}
}
