/*
 * Implements IGeolocator without reading any location. It reports geolocation as available,
 * enabled and listening. Every position request completes with null, and the listening methods do
 * nothing. This class never raises its two events.
 */
namespace MibeTecDroid
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using XLabs.Platform.Services.Geolocation;

	public class LocationDummy : IGeolocator
	{
		public double DesiredAccuracy { get; set; }

		/// <summary>
		/// This is true even before StartListening and after StopListening, since neither changes
		/// any state.
		/// </summary>
		public bool IsListening => true;

		public bool SupportsHeading => false;

		public bool IsGeolocationAvailable => true;

		public bool IsGeolocationEnabled => true;

		public event EventHandler<PositionErrorEventArgs> PositionError;
		public event EventHandler<PositionEventArgs> PositionChanged;

		/// <summary>
		/// It is async with no await, so the task is already complete when returned; callers must
		/// handle a null Position.
		/// </summary>
		public async Task<Position> GetPositionAsync(int timeout)
		{
			return null;
		}

		public async Task<Position> GetPositionAsync(int timeout, bool includeHeading)
		{
			return null;
		}

		public async Task<Position> GetPositionAsync(CancellationToken cancelToken)
		{
			return null;
		}

		public async Task<Position> GetPositionAsync(CancellationToken cancelToken, bool includeHeading)
		{
			return null;
		}

		public async Task<Position> GetPositionAsync(int timeout, CancellationToken cancelToken)
		{
			return null;
		}

		public async Task<Position> GetPositionAsync(int timeout, CancellationToken cancelToken, bool includeHeading)
		{
			return null;
		}

		public void StartListening(uint minTime, double minDistance)
		{
		}

		public void StartListening(uint minTime, double minDistance, bool includeHeading)
		{
		}

		public void StopListening()
		{
		}
	}
}
