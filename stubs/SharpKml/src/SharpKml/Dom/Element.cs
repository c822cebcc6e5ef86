// Stand-in for SharpKml.Dom.Element (SharpKml): a KML element and the KML elements it contains.
using System.Collections.Generic;

namespace SharpKml.Dom
{
	public class Element
	{
		readonly List<Element> _children = new List<Element> ();

		public IEnumerable<Element> Children {
			get { return _children; }
		}

		internal void AddChild (Element child)
		{
			_children.Add (child);
		}
	}
}
