// Stand-in for SharpKml.Dom.CoordinateCollection (SharpKml): the points of a KML coordinates element.
using System.Collections.ObjectModel;
using SharpKml.Base;

namespace SharpKml.Dom
{
	public class CoordinateCollection : Collection<Vector>
	{
	}
}
