using System;

namespace Mirivan.Mobile.Toolkit
{
	public static class Double_LatitudeLongitude_Extension
	{
		/// <summary>
		/// Determines whether the provided this instance is a valid latitude.
		/// </summary>
		/// <returns>true</c> if this instance is valid latitude the specified self; otherwise, <c>false</c>.</returns>
		/// <param name="self">Self.</param>
		public static bool IsValidLatitude (this Double self)
		{
			// Bounds are inclusive. NaN fails both comparisons, so it counts as invalid.
			return (-90 <= self) && (self <= 90);
		}

		/// <summary>
		/// Determines whether the provides this instance is a valid longitude.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid longitude the specified self; otherwise, <c>false</c>.</returns>
		/// <param name="self">Self.</param>
		public static bool IsValidLongitude (this Double self)
		{
			// Both -180 and 180 are accepted.
			return (-180 <= self) && (self <= 180);
		}

		/// <summary>
		/// Throws an expcetion if the <value> is not latitude valid.
		/// </summary>
		/// <returns>The provided <value> if it is valid.</returns>
		/// <param name="self">Self.</param>
		public static double ThrowIfInvalidLatitude (this Double self)
		{
			if (!self.IsValidLatitude ()) {
				// Throws ArgumentException with no parameter name. The valid value is returned so
				// calls can be chained.
				throw new ArgumentException (string.Format ("{0} is not a valid latitude. Valid latitudes are between -90 and 90.", self));
			}
			return self;
		}

		/// <summary>
		/// Throws an expcetion if the <value> is not longitude valid.
		/// </summary>
		/// <returns>The provided <value> if it is valid.</returns>
		/// <param name="self">Self.</param>
		public static double ThrowIfInvalidLongitude (this Double self)
		{
			if (!self.IsValidLongitude ()) {
				// Same rule as for latitude, with the range -180..180.
				throw new ArgumentException (string.Format ("{0} is not a valid longitude. Valid longitudes are between -180 and 180.", self));
			}
			return self;
		}
	}
}
