// Stand-in for Xamarin.Geolocation.Position (Xamarin.Mobile): a location fix.
using System;

namespace Xamarin.Geolocation
{
	public class Position
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Accuracy { get; set; }
		public DateTimeOffset Timestamp { get; set; }
	}
}
