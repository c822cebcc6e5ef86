// Stand-in for SharpKml.Dom.Feature (SharpKml): a KML element that can be styled: its styleUrl and its own
// inline style.
namespace SharpKml.Dom
{
	public abstract class Feature : Element
	{
		public string StyleUrl { get; set; }
		internal Style InlineStyle { get; set; }
	}
}
