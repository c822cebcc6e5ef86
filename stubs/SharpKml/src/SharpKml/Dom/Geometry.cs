// Stand-in for SharpKml.Dom.Geometry (SharpKml): the shape of a placemark.
namespace SharpKml.Dom
{
	public abstract class Geometry : Element
	{
	}
}
