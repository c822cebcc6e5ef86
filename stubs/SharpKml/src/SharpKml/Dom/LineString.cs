// Stand-in for SharpKml.Dom.LineString (SharpKml): a line through a list of coordinates.
namespace SharpKml.Dom
{
	public class LineString : Geometry
	{
		public CoordinateCollection Coordinates { get; set; }
	}
}
