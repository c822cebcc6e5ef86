// Stand-in for SharpKml.Dom.Style (SharpKml): how a feature is drawn; here its line style.
namespace SharpKml.Dom
{
	public class Style : StyleSelector
	{
		public LineStyle Line { get; set; }
	}
}
