using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Android.Content;
using Xamarin.Geolocation;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// The device's location, as observables, over a Xamarin geolocator.
	/// </summary>
	public class CVGeolocator : ICVGeolocator
	{
		const int PositionTimeoutInMilliseconds = 30000;

		readonly Context _context;
		readonly Geolocator _geolocator;
		readonly object _listenersLock = new object ();
		int _listeners;

		public CVGeolocator (Context context)
		{
			_context = context;
			_geolocator = new Geolocator (context);
		}

		public double DesiredAccuracy {
			get { return _geolocator.DesiredAccuracy; }
			set { _geolocator.DesiredAccuracy = value; }
		}

		public bool IsGeolocationAvailable {
			get { return _geolocator.IsGeolocationAvailable; }
		}

		public bool IsGeolocationEnabled {
			get { return _geolocator.IsGeolocationEnabled; }
		}

		public bool IsListening {
			get { return _geolocator.IsListening; }
		}

		public bool SupportsHeading {
			get { return _geolocator.SupportsHeading; }
		}

		/// <summary>
		/// Opens the maps app on the coordinate, labelled with the options' name.
		/// </summary>
		public void LaunchMapsWithOptions (CVLocationCoordinate2D toCoordinate, CVGeolocatorOptions options = null)
		{
			var coordinate = string.Format (CultureInfo.InvariantCulture, "{0},{1}", toCoordinate.Latitude, toCoordinate.Longitude);
			var label = options != null && !string.IsNullOrEmpty (options.Name) ? "(" + Uri.EscapeDataString (options.Name) + ")" : "";
			var intent = new Intent (Intent.ActionView, Android.Net.Uri.Parse (string.Format ("geo:{0}?q={0}{1}", coordinate, label)));
			// The maps app is started from outside an activity, in its own task.
			intent.AddFlags (ActivityFlags.NewTask);
			_context.StartActivity (intent);
		}

		public IObservable<Position> GetPosition (bool includeHeading = false, CancellationToken ct = new CancellationToken ())
		{
			return Observable.FromAsync (() => _geolocator.GetPositionAsync (PositionTimeoutInMilliseconds, ct, includeHeading));
		}

		/// <summary>
		/// The geolocator listens while at least one subscriber does.
		/// </summary>
		public IObservable<Position> Listen (int minUpdateTime, double minUpdateDist, bool includeHeading = false)
		{
			return Observable.Create<Position> (observer => {
				lock (_listenersLock) {
					if (_listeners == 0) {
						_geolocator.StartListening (minUpdateTime, minUpdateDist, includeHeading);
					}
					_listeners++;
				}
				EventHandler<PositionEventArgs> handler = (sender, e) => observer.OnNext (e.Position);
				_geolocator.PositionChanged += handler;
				return () => {
					_geolocator.PositionChanged -= handler;
					lock (_listenersLock) {
						if (--_listeners == 0) {
							_geolocator.StopListening ();
						}
					}
				};
			});
		}

		/// <summary>
		/// Every interval in which positions came, gives the continuation those locations, newest first, until
		/// the returned token is disposed.
		/// </summary>
		public IDisposable MonitorPositionWithContinuation (TimeSpan interval, Action<IEnumerable<CVLocation>> continuation)
		{
			return Listen (0, 0)
				.Select (CVLocation.FromPosition)
				.Buffer (interval)
				.Where (locations => locations.Count > 0)
				.Subscribe (locations => continuation (locations.Reverse ()));
		}
	}
}
