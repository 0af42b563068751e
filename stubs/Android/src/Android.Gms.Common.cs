// Stands in for Android.Gms.Common (Xamarin.GooglePlayServices.Base): the check for Google Play
// services, which this stand-in device has.
using Android.Content;

namespace Android.Gms.Common
{
	public static class ConnectionResult
	{
		public const int Success = 0;
	}

	public class GoogleApiAvailability
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

		public int IsGooglePlayServicesAvailable(Context context)
		{
			return ConnectionResult.Success;
		}

		public bool IsUserResolvableError(int errorCode)
		{
			return false;
		}

		public string GetErrorString(int errorCode)
		{
			return "Google Play services error " + errorCode;
		}
	}
}
