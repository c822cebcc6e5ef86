namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// A latitude/longitude rectangle given as north, east, south, west. A window whose west is
	/// greater than its east crosses the 180th meridian.
	/// </summary>
	public class QTBounds
	{
		public QTBounds (double north, double east, double south, double west)
		{
			North = north;
			East = east;
			South = south;
			West = west;
		}

		public double North { get; private set; }
		public double East { get; private set; }
		public double South { get; private set; }
		public double West { get; private set; }

		public bool Intersects (QTBounds window)
		{
			if (window.South > North || window.North < South)
				return false;
			if (window.West > window.East)
				return window.West <= East || window.East >= West;
			return window.West <= East && window.East >= West;
		}
	}
}
