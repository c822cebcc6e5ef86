using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class Geolocalizable_Distance
	{
		/// <returns> The distance in meter between the two points</returns>
		public static double DistanceFromLocation (this Geolocalizable This, CVLocation location)
		{
			// -1 marks an unknown user position, since a real distance is never negative.
			if(location == null)
				return -1;
			
			return location.DistanceFromLocation(CVLocation.FromCoordinate(This.Coordinate));
		}
	}

	
}
