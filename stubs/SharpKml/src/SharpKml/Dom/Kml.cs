// Stand-in for SharpKml.Dom.Kml (SharpKml): the root element of a KML document.
namespace SharpKml.Dom
{
	public class Kml : Element
	{
	}
}
