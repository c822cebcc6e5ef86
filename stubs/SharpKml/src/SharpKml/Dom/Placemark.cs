// Stand-in for SharpKml.Dom.Placemark (SharpKml): a feature with a geometry.
namespace SharpKml.Dom
{
	public class Placemark : Feature
	{
		public Geometry Geometry { get; set; }
	}
}
