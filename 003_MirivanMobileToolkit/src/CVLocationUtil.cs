/*
 * Checks latitude and longitude pairs and measures the great-circle distance between points on a
 * spherical Earth.
 */
using System;

namespace Mirivan.Mobile.Toolkit
{
	public static class CVLocationUtil
	{
		/// <summary>
		/// This is the mean Earth radius, and every distance scales linearly with it.
		/// </summary>
		const double EarthRadiusInMeters = 6371000;

		public static bool IsValid (double latitude, double longitude)
		{
			return latitude.IsValidLatitude () && longitude.IsValidLongitude ();
		}

		/// <summary>
		/// The great-circle (haversine) distance in metres between two points of a spherical Earth.
		/// </summary>
		public static double DistanceBetweenCoordinates (double latitude1, double longitude1, double latitude2, double longitude2)
		{
			var dLat = CVGeometry.DegreesToRadians (latitude2 - latitude1);
			// A difference across the antimeridian, such as 359 degrees, needs no wrapping,
			// because the square of sin(dLon/2) gives the same value as for 1 degree.
			var dLon = CVGeometry.DegreesToRadians (longitude2 - longitude1);
			// Here a is the haversine of the central angle. For two equator points 1 degree apart,
			// 2·asin(√a) is about 0.01745 rad, or about 111,195 m.
			var a = Math.Pow (Math.Sin (dLat / 2), 2)
				+ Math.Cos (CVGeometry.DegreesToRadians (latitude1)) * Math.Cos (CVGeometry.DegreesToRadians (latitude2)) * Math.Pow (Math.Sin (dLon / 2), 2);
			return EarthRadiusInMeters * 2 * Math.Asin (Math.Sqrt (a));
		}
	}
}
