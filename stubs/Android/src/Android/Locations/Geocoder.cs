// Stand-in for Android.Locations.Geocoder (Android host): finds the addresses near a place among the places
// the device knows (KnownAddresses: none unless a caller adds them), nearest first, within a kilometre.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;

namespace Android.Locations
{
	public class Geocoder : Java.Lang.Object
	{
		const double SearchRadius = 1000;

		public static readonly List<Address> KnownAddresses = new List<Address> ();

		public Geocoder (Context context)
		{
		}

		public Task<IList<Address>> GetFromLocationAsync (double latitude, double longitude, int maxResults)
		{
			lock (KnownAddresses) {
				IList<Address> found = KnownAddresses
					.Select (a => Tuple.Create (a, Distance (latitude, longitude, a.Latitude, a.Longitude)))
					.Where (t => t.Item2 <= SearchRadius)
					.OrderBy (t => t.Item2)
					.Take (maxResults)
					.Select (t => t.Item1)
					.ToList ();
				return Task.FromResult (found);
			}
		}

		// Great-circle distance in metres (haversine).
		static double Distance (double lat1, double lon1, double lat2, double lon2)
		{
			var dLat = (lat2 - lat1) * Math.PI / 180;
			var dLon = (lon2 - lon1) * Math.PI / 180;
			var a = Math.Pow (Math.Sin (dLat / 2), 2) + Math.Cos (lat1 * Math.PI / 180) * Math.Cos (lat2 * Math.PI / 180) * Math.Pow (Math.Sin (dLon / 2), 2);
			return 6371000 * 2 * Math.Asin (Math.Sqrt (a));
		}
	}
}
