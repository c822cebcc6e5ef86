/*
 * Contract that turns a location into placemarks, delivered through an observable.
 */
using System;
using System.Collections.Generic;

namespace Mirivan.Mobile.Toolkit
{
    public interface ICVGeocoder
    {
        IObservable<IEnumerable<CVPlacemark>> ReverseGeocodeLocation(CVLocation location);
    }
}
