// Stand-in for SharpKml.Dom.StyleState (SharpKml): the state a style map chooses a style for.
namespace SharpKml.Dom
{
	public enum StyleState
	{
		Normal,
		Highlight
	}
}
