/*
 * Finds the user's position on request and exposes it as text. Services come from the arguments or
 * the DI container before SetupLocationMonitoring wires everything. LocateUser opens one
 * geolocation listen, keeps the first recent fix as Location and then stops listening. Two
 * WhenAnyValue subscriptions turn each Location into LocationDescription and copy that into
 * LocationVerboseDescription. _geolocationToken is the shared state that marks a listen in
 * progress.
 */
using System;
using System.Reactive.Linq;
using ReactiveUI;
using System.Windows.Input;
using i18nNet;
using System.Linq;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public class LocationViewModel : DisposableViewModel
    {
        #region Attributes

        CVLocation _location = null;
        string _locationDescription = null;
        string _locationVerboseDescription = null;
        CVPlacemark _locationPlacemark = null;
        ICVGeolocator _geolocator;
        ICVGeocoder _geocoder;
        /// <summary>
        /// Non-null only while a listen is active; LocateUser's can-execute check reads it, so
        /// while it is set the command reports it cannot execute.
        /// </summary>
        IDisposable _geolocationToken = null;

        public LocationViewModel (ICVGeolocator geolocator = null, ICVGeocoder geocoder = null)
        {
            _geolocator = geolocator ?? DI.GetService<ICVGeolocator> ().ThrowIfNull ("geolocator");
            _geocoder = geocoder ?? DI.GetService<ICVGeocoder> ().ThrowIfNull ("geocoder");
            SetupLocationMonitoring ();
        }

        public CVLocation Location
        {
            get
            {
                return _location;
            }
            set
            {
                this.RaiseAndSetIfChanged (ref _location, value);
            }
        }

        public string LocationDescription
        {
            get
            {
                return _locationDescription;
            }
            protected set
            {
                this.RaiseAndSetIfChanged (ref _locationDescription, value);
            }
        }

        public string LocationVerboseDescription
        {
            get
            {
                return _locationVerboseDescription;
            }
            protected set
            {
                this.RaiseAndSetIfChanged (ref _locationVerboseDescription, value);
            }
        }

        public CVPlacemark LocationPlacemark
        {
            get
            {
                return _locationPlacemark;
            }
            protected set
            {
                this.RaiseAndSetIfChanged (ref _locationPlacemark, value);
            }
        }

        #endregion

        #region Commands

        public ICommand LocateUser { get; protected set; }

        #endregion

        #region Methods

        void SetupLocationMonitoring ()
        {
            LocateUser = ReactiveUI.Legacy.ReactiveCommand.Create (_ => _geolocationToken == null, _ => {
                // Shows a translated progress text until the first accepted location replaces it
                // with coordinates.
                LocationDescription = "locating_user".Translate ();
                // Duration makes the age check symmetric: a fix stamped 90 seconds before or after
                // now gives 1.5 minutes and is dropped, while one 40 seconds off passes.
                _geolocationToken = _geolocator.Listen (0, _geolocator.DesiredAccuracy, false)
                    .Where (position => position.Timestamp.Subtract (DateTimeOffset.Now).Duration ().TotalMinutes <= 1)
                    .Select (position => CVLocation.FromPosition (position))
                    .Subscribe (location => {
                        Location = location;
                        // Disposing after the first accepted fix ends the listen, and clearing the
                        // token makes LocateUser executable again.
                        if (_geolocationToken != null) {
                            _geolocationToken.Dispose ();
                            _geolocationToken = null;
                        }
                    }, ex => CVLog.Warning (ex));
            });

            // The format "##.###" gives up to three decimals, so 48.85661 becomes "48.857".
            this.WhenAnyValue (x => x.Location).Where (location => location != null)
                .Subscribe (location => LocationDescription = string.Format ("{0:##.###}  {1:##.###}",
                    location.Latitude, location.Longitude));
            // Registered after the description subscription, so on a new location it copies the
            // freshly formatted coordinates; setting Location to null copies the existing
            // description unchanged.
            this.WhenAnyValue (x => x.Location).Select (location => LocationDescription)
                .Subscribe (desc => LocationVerboseDescription = desc);
        }
    }

    #endregion
}
