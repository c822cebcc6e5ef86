// Stand-in for SharpKml.Dom.LineStyle (SharpKml): the colour and width of lines.
using SharpKml.Base;

namespace SharpKml.Dom
{
	public class LineStyle : Element
	{
		public Color32? Color { get; set; }
		public double? Width { get; set; }
	}
}
