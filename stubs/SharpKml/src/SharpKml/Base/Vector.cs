// Stand-in for SharpKml.Base.Vector (SharpKml): one point of a KML coordinates list.
namespace SharpKml.Base
{
	public class Vector
	{
		public Vector (double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}
}
