// Stand-in for Android.Locations.Address (Android host): a place with its coordinates and address parts.
using System.Collections.Generic;
using Java.Util;

namespace Android.Locations
{
	public class Address : Java.Lang.Object
	{
		readonly List<string> _addressLines = new List<string> ();

		public Address (Locale locale)
		{
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public string FeatureName { get; set; }
		public string Thoroughfare { get; set; }
		public string SubThoroughfare { get; set; }
		public string Locality { get; set; }
		public string SubLocality { get; set; }
		public string AdminArea { get; set; }
		public string SubAdminArea { get; set; }
		public string PostalCode { get; set; }
		public string CountryCode { get; set; }
		public string CountryName { get; set; }
		public string Url { get; set; }
		public string Phone { get; set; }

		public int MaxAddressLineIndex {
			get { return _addressLines.Count - 1; }
		}

		public string GetAddressLine (int index)
		{
			return index < _addressLines.Count ? _addressLines [index] : null;
		}

		public void SetAddressLine (int index, string line)
		{
			while (_addressLines.Count <= index)
				_addressLines.Add (null);
			_addressLines [index] = line;
		}
	}
}
