// Stand-in for SharpKml.Dom.StyleMapCollection (SharpKml): a KML StyleMap, the styleUrl to use in each
// style state.
using System.Collections.Generic;

namespace SharpKml.Dom
{
	public class StyleMapCollection : StyleSelector
	{
		internal readonly Dictionary<StyleState, string> StyleUrls = new Dictionary<StyleState, string> ();
	}
}
