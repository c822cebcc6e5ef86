using Xamarin.Geolocation;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// A place on Earth, with the accuracy (in metres) it was measured with.
	/// </summary>
	public class CVLocation
	{
		public CVLocation (double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; private set; }
		public double Longitude { get; private set; }
		public double Accuracy { get; set; }

		public CVLocationCoordinate2D Coordinate {
			get { return new CVLocationCoordinate2D (Latitude, Longitude); }
		}

		public bool IsValid {
			get { return Coordinate.IsValid; }
		}

		/// <summary>
		/// The distance in metres, or -1 (unknown) when either location is invalid.
		/// </summary>
		public double DistanceFromLocation (CVLocation location)
		{
			if (!IsValid || !location.IsValid)
				return -1;
			return CVLocationCoordinate2D.DistanceBetweenCoordinates (Coordinate, location.Coordinate);
		}

		public static CVLocation FromCoordinate (CVLocationCoordinate2D coordinate)
		{
			return new CVLocation (coordinate.Latitude, coordinate.Longitude);
		}

		public static CVLocation FromPosition (Position position)
		{
			return new CVLocation (position.Latitude, position.Longitude) { Accuracy = position.Accuracy };
		}
	}
}
