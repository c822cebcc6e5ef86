using System;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// A Core Location constant defining geographic latitude and longitude.
	/// </summary>
	public struct CVLocationCoordinate2D
	{
		/// <summary>
		/// The latitude. 
		/// </summary>
		public double Latitude;
		/// <summary>
		/// The longitude. 
		/// </summary>
		public double Longitude;
		
		/// <summary>
		/// Creates a location from a latitude and a longitude; the defaults are out of range.
		/// </summary>
		public CVLocationCoordinate2D(double latitude = 91, double longitude = 181)
		{
			// Passing only a latitude keeps the out-of-range longitude, so new
			// CVLocationCoordinate2D(10) is invalid.
			this.Latitude = latitude;
			this.Longitude = longitude;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Mirivan.Mobile.Toolkit.CVLocationCoordinate2D"/> is valid.
		/// </summary>
		/// <value><c>true</c> if is valid; otherwise, <c>false</c>.</value>
		public bool IsValid {
			get {
				return CVLocationUtil.IsValid (Latitude, Longitude);
			}
		}

		/// <summary>
		/// Ensures the coordinate is valid.
		/// </summary>
		public void EnsureValidCoordinate ()
		{
			if (!IsValid) {
				throw new CVInvalidLocationCoordinate2DException (this);
			}
		}

		/// <summary>
		/// Returns the distance between two <see cref="Mirivan.Mobile.Toolkit.CVLocationCoordinate2D"/> in meters.
		/// </summary>
		/// <value>The distance between the two coordinates in meters.</value>
		/// <exception cref="Mirivan.Mobile.Toolkit.CVInvalidLocationCoordinate2DException">Thrown when the coordinate is invalid.</exception>
		public static double DistanceBetweenCoordinates (CVLocationCoordinate2D coord1, CVLocationCoordinate2D coord2)
		{
			// Both are checked before any distance is computed; if both are invalid, the exception
			// carries coord1.
			coord1.EnsureValidCoordinate ();
			coord2.EnsureValidCoordinate ();
			return CVLocationUtil.DistanceBetweenCoordinates (coord1.Latitude, coord1.Longitude, coord2.Latitude, coord2.Longitude);
		}
		
		
		#region to and from string
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Mirivan.Mobile.Toolkit.CVLocationCoordinate2D"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="Mirivan.Mobile.Toolkit.CVLocationCoordinate2D"/>.</returns>
		public override string ToString ()
		{
			// Numbers are formatted with the current culture, so the decimal separator can be a
			// comma.
			return string.Format ("[CVLocationCoordinate2D: Latitude={0}, Longitude={1}]", Latitude, Longitude);
		}
		#endregion
		
		#region equality
		/// <summary>Determines whether the specified object is equal to the current coordinate.</summary>
		/// <param name="obj">The object to compare with the current object.</param>
		public override bool Equals (object obj)
		{
			if (obj == null)
		  		return false;

			if (Object.ReferenceEquals (this, obj))
		  		return true;

			// Any other type, boxed or not, is never equal.
			if (obj.GetType () != typeof(CVLocationCoordinate2D))
		  		return false;
			CVLocationCoordinate2D other = (CVLocationCoordinate2D)obj;
			// Exact double comparison, so a NaN latitude or longitude makes a coordinate unequal
			// even to a copy of itself.
			return (Latitude == other.Latitude && Longitude == other.Longitude);
		}
		/// <summary>Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode" /> is suitable for use in hashing algorithms and data structures such as a hash table.</summary>
		/// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
		public override int GetHashCode ()
		{
			// XOR makes swapped values collide: (10, 20) and (20, 10) hash alike, and any
			// coordinate whose latitude equals its longitude hashes to 0.
			return Latitude.GetHashCode () ^ Longitude.GetHashCode ();
		}

		#endregion
	}
}
