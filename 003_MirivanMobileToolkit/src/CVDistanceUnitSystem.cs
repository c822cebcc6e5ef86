namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// The unit system used to express distances.
	/// </summary>
	public enum CVDistanceUnitSystem
	{
		/// <summary>
		/// Metric is the first member, so a default value is Metric.
		/// </summary>
		Metric,
		Imperial
	}
}
