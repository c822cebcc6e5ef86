// Stand-in for SharpKml.Dom.StyleSelector (SharpKml): a style or style map, found by its id.
namespace SharpKml.Dom
{
	public abstract class StyleSelector : Element
	{
		public string Id { get; set; }
	}
}
