/*
 * Circular area test based on the distance from a fixed centre, with a configurable priority.
 */
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class CircleArea : IArea
	{
		private CVLocation _center;
		private double _radius;
		private int _priority;
		
		public CircleArea (CVLocationCoordinate2D center, double radius, int priority = 0)
		{
			_center = CVLocation.FromCoordinate(center);
			_radius = radius;
			_priority = priority;
		}
		
		#region IArea implementation
		/// <summary>
		/// Inclusive test, so a location exactly one radius away counts as inside.
		/// </summary>
		public bool ContainsLocation (CVLocation location)
		{
			return _center.DistanceFromLocation(location) <= _radius;
		}

		public int Priority {
			get { return _priority; }
		}
		#endregion
	}
}
