namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// An item that can also be placed on a map.
	/// </summary>
	public interface IGeolocalizableItem : IItem, Geolocalizable
	{
	}
}
