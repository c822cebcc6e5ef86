/*
 * Contract for location services: availability and accuracy settings, one-shot and continuous
 * position observables, periodic batched monitoring, and launching maps toward a coordinate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xamarin.Geolocation;

namespace Mirivan.Mobile.Toolkit
{
    public interface ICVGeolocator
    {        
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        bool IsListening { get; }
        bool SupportsHeading { get; }

        void LaunchMapsWithOptions(CVLocationCoordinate2D toCoordinate, CVGeolocatorOptions options = null);
        /// <summary>
        /// One-shot position request that the caller can cancel through the token.
        /// </summary>
        IObservable<Position> GetPosition(bool includeHeading = false, CancellationToken ct = new CancellationToken());
        /// <summary>
        /// Continuous position stream, throttled by a minimum time and a minimum distance between
        /// updates.
        /// </summary>
        IObservable<Position> Listen(int minUpdateTime, double minUpdateDist, bool includeHeading = false);
        /// <summary>
        /// Calls the continuation every interval with the locations received meanwhile (when some came), until disposed.
        /// </summary>
        IDisposable MonitorPositionWithContinuation(TimeSpan interval, Action<IEnumerable<CVLocation>> continuation);
    }
}
