// Stand-in for Xamarin.Geolocation.Geolocator (Xamarin.Mobile): the device's location. The device reports
// positions (ReportPosition); its location provider is on. A listening
// geolocator gets each position that comes at least minTime after, and minDistance away from, the last one
// it got; GetPositionAsync gives the device's current (last reported) position, or waits for the first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Geolocation
{
	public class Geolocator
	{
		static readonly object _lock = new object ();
		static readonly List<Geolocator> _listening = new List<Geolocator> ();
		static readonly List<TaskCompletionSource<Position>> _waiting = new List<TaskCompletionSource<Position>> ();
		static Position _current;

		public static void ReportPosition (Position position)
		{
			Geolocator[] listeners;
			TaskCompletionSource<Position>[] waiting;
			lock (_lock) {
				_current = position;
				listeners = _listening.ToArray ();
				waiting = _waiting.ToArray ();
				_waiting.Clear ();
			}
			foreach (var request in waiting)
				request.TrySetResult (position);
			foreach (var listener in listeners)
				listener.Deliver (position);
		}

		// The app's process ends: none of its geolocators listens or waits any more.
		public static void StopAll ()
		{
			lock (_lock) {
				foreach (var geolocator in _listening)
					geolocator.IsListening = false;
				_listening.Clear ();
				_waiting.Clear ();
			}
		}

		int _minTime;
		double _minDistance;
		Position _lastDelivered;

		public Geolocator (Context context)
		{
			DesiredAccuracy = 100;
		}

		public event EventHandler<PositionEventArgs> PositionChanged;

		public double DesiredAccuracy { get; set; }

		public bool IsGeolocationAvailable {
			get { return true; }
		}

		public bool IsGeolocationEnabled {
			get { return true; }
		}

		public bool IsListening { get; private set; }

		// The device has no compass.
		public bool SupportsHeading {
			get { return false; }
		}

		public Task<Position> GetPositionAsync (int timeout, CancellationToken cancelToken, bool includeHeading)
		{
			var request = new TaskCompletionSource<Position> (TaskCreationOptions.RunContinuationsAsynchronously);
			lock (_lock) {
				if (_current != null)
					return Task.FromResult (_current);
				_waiting.Add (request);
			}
			// Like Xamarin.Mobile, a timeout (in ms; -1 for none) or a cancellation cancels the request.
			var cts = CancellationTokenSource.CreateLinkedTokenSource (cancelToken);
			if (timeout >= 0)
				cts.CancelAfter (timeout);
			cts.Token.Register (() => {
				lock (_lock)
					_waiting.Remove (request);
				request.TrySetCanceled ();
			});
			request.Task.ContinueWith (_ => cts.Dispose ());
			return request.Task;
		}

		public void StartListening (int minTime, double minDistance, bool includeHeading)
		{
			lock (_lock) {
				_minTime = minTime;
				_minDistance = minDistance;
				_lastDelivered = null;
				if (!IsListening)
					_listening.Add (this);
				IsListening = true;
			}
		}

		public void StopListening ()
		{
			lock (_lock) {
				_listening.Remove (this);
				IsListening = false;
			}
		}

		void Deliver (Position position)
		{
			lock (_lock) {
				var last = _lastDelivered;
				if (last != null && ((position.Timestamp - last.Timestamp).TotalMilliseconds < _minTime || Distance (last, position) < _minDistance))
					return;
				_lastDelivered = position;
			}
			var handler = PositionChanged;
			if (handler != null)
				handler (this, new PositionEventArgs (position));
		}

		// Great-circle distance in metres (haversine).
		static double Distance (Position a, Position b)
		{
			var dLat = (b.Latitude - a.Latitude) * Math.PI / 180;
			var dLon = (b.Longitude - a.Longitude) * Math.PI / 180;
			var h = Math.Pow (Math.Sin (dLat / 2), 2) + Math.Cos (a.Latitude * Math.PI / 180) * Math.Cos (b.Latitude * Math.PI / 180) * Math.Pow (Math.Sin (dLon / 2), 2);
			return 6371000 * 2 * Math.Asin (Math.Sqrt (h));
		}
	}
}
