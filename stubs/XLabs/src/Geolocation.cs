// Stands in for XLabs.Platform.Services.Geolocation (package XLabs.Platform): the geolocator the
// Android head implements (LocationDummy) and the app asks for a position (Pay, Tip).
using System;
using System.Threading;
using System.Threading.Tasks;

namespace XLabs.Platform.Services.Geolocation
{
	/// <summary>
	/// A place on earth in degrees.
	/// </summary>
	public class Position
	{
		/// <summary>
		/// Only latitude and longitude are kept here; XLabs' Position also carries accuracy,
		/// altitude, heading, speed and a timestamp.
		/// </summary>
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public class PositionEventArgs : EventArgs
	{
		public PositionEventArgs(Position position)
		{
			Position = position;
		}

		public Position Position { get; private set; }
	}

	public enum GeolocationError
	{
		PositionUnavailable,
		Unauthorized
	}

	public class PositionErrorEventArgs : EventArgs
	{
		public PositionErrorEventArgs(GeolocationError error)
		{
			Error = error;
		}

		public GeolocationError Error { get; private set; }
	}

	public interface IGeolocator
	{
		double DesiredAccuracy { get; set; }
		bool IsListening { get; }
		bool SupportsHeading { get; }
		bool IsGeolocationAvailable { get; }
		bool IsGeolocationEnabled { get; }

		event EventHandler<PositionErrorEventArgs> PositionError;
		event EventHandler<PositionEventArgs> PositionChanged;

		Task<Position> GetPositionAsync(int timeoutMilliseconds);
		Task<Position> GetPositionAsync(int timeoutMilliseconds, bool includeHeading);
		Task<Position> GetPositionAsync(CancellationToken cancelToken);
		Task<Position> GetPositionAsync(CancellationToken cancelToken, bool includeHeading);
		Task<Position> GetPositionAsync(int timeoutMilliseconds, CancellationToken cancelToken);
		Task<Position> GetPositionAsync(int timeoutMilliseconds, CancellationToken cancelToken, bool includeHeading);

		void StartListening(uint minTime, double minDistance);
		void StartListening(uint minTime, double minDistance, bool includeHeading);
		void StopListening();
	}
}
