/*
 * Turns a location into nearby address placemarks through Android's Geocoder, wrapped as an
 * observable. Each connection to the returned sequence runs one lookup, maps each Address through
 * CVPlacemark.FromAddress and emits the result once before completing. Publish().RefCount() lets
 * concurrent subscribers share one lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Disposables;

using Android.Content;
using Android.Locations;

namespace Mirivan.Mobile.Toolkit
{
    public class CVGeocoder : ICVGeocoder
    {
        Geocoder _internalGeocoder;

        public CVGeocoder (Context ctx = null)
        {
            // Without a context argument, the app-wide shared context is used.
            _internalGeocoder = new Geocoder(ctx ?? AndroidContext.SharedContext);
        }

        public IObservable<IEnumerable<CVPlacemark>> ReverseGeocodeLocation(CVLocation location)
        {
            if (location == null) throw new ArgumentNullException("location");

            return Observable.Create<IEnumerable<CVPlacemark>>(async observer => {
                try
                {
                    // At most 5 results are requested; a null reply completes the sequence with no
                    // value.
                    var addresses = await _internalGeocoder.GetFromLocationAsync(location.Latitude, location.Longitude, 5);

                    if (addresses != null) {
                        // The Select is lazy, so placemarks are rebuilt each time the emitted
                        // sequence is enumerated.
                        observer.OnNext(addresses.Select(a => CVPlacemark.FromAddress(a)));
                    }

                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                }

                // The empty disposable means unsubscribing does not stop a lookup already under
                // way.
                return Disposable.Empty;
            })
            .Publish().RefCount();
        }
    }
}
