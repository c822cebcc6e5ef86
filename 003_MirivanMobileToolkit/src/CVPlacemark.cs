/*
 * Holds one geocoded address in platform-neutral fields, filled from an Android Address by
 * FromAddress. Each field carries over whatever the Address returns, and ToString lists all fields
 * on one line.
 */
using System;
using Android.Locations;
using System.Linq;

namespace Mirivan.Mobile.Toolkit
{
    public class CVPlacemark
    {
        public CVPlacemark ()
        {
        }

        /// <summary>
        /// Filled from the Address's own latitude and longitude, not from the location that was
        /// looked up.
        /// </summary>
        public CVLocation Location { get; set; }

        public string Name { get; set; }

        public string Thoroughfare { get; set; }

        public string SubThoroughfare { get; set; }

        public string Locality { get; set; }

        public string SubLocality { get; set; }

        public string AdministrativeArea { get; set; }

        public string SubAdministrativeArea { get; set; }

        public string PostalCode { get; set; }

        public string IsoCountryCode { get; set; }

        public string Country { get; set; }

        public string Url { get; set; }

        public string Phone { get; set; }

        public string[] AddressLines { get; set; }

        /// <summary>
        /// Copies each Address field across under the names used here: for example, FeatureName
        /// becomes Name, AdminArea becomes AdministrativeArea and CountryName becomes Country, and
        /// the coordinates become a new CVLocation.
        /// </summary>
        public static CVPlacemark FromAddress(Address address)
        {
            var placemark = new CVPlacemark {
                Location = new CVLocation(address.Latitude, address.Longitude),
                Name = address.FeatureName,
                Thoroughfare = address.Thoroughfare,
                SubThoroughfare = address.SubThoroughfare,
                Locality = address.Locality,
                SubLocality = address.SubLocality,
                AdministrativeArea = address.AdminArea,
                SubAdministrativeArea = address.SubAdminArea,
                PostalCode = address.PostalCode,
                IsoCountryCode = address.CountryCode,
                Country = address.CountryName,
                Url = address.Url,
                Phone = address.Phone,
                AddressLines = Enumerable.Range(0, address.MaxAddressLineIndex + 1).Select(index => address.GetAddressLine(index)).ToArray() 
            };

            return placemark;
        }

        public override string ToString()
        {
            return string.Format("[CVPlacemark: Location={0}, Name={1}, Thoroughfare={2}, SubThoroughfare={3}, Locality={4}, SubLocality={5}, AdministrativeArea={6}, SubAdministrativeArea={7}, PostalCode={8}, IsoCountryCode={9}, Country={10}, Url={11}, Phone={12}, AddressLines={13}]", Location, Name, Thoroughfare, SubThoroughfare, Locality, SubLocality, AdministrativeArea, SubAdministrativeArea, PostalCode, IsoCountryCode, Country, Url, Phone, AddressLines);
        }

    }
}
