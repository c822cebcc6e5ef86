namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// The transport mode simulated by a mock geolocator.
	/// </summary>
	public enum CVGeolocatorMockTransportMode
	{
		/// <summary>
		/// Snail is the first member, so a default value is Snail.
		/// </summary>
		Snail,
		Walk,
		Bike,
		Poney,
		Car,
		Plane,
		Rocket
	}
}
