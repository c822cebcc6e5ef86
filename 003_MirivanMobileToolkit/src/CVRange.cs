/*
 * Describes a span by start position and length, with helpers for its end, membership tests, union
 * and intersection. A range counts as not found when its start is negative or it equals (0, 0).
 */
using System;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Range of characters in a string or an array.
	/// This type is designed similarly to the `NSRange` type in Objective C.
	/// </summary>
	public struct CVRange
	{
		/// <summary>
		/// Represents range 0, 0.
		/// </summary>
		public static CVRange NotFoundRange {
			get{ return new CVRange (0, 0); }
		}

		public int Location;

		public int Length;

		public CVRange (int location, int length)
		{
			Location = location;
			Length = length;
		}

		public int Max {
			// The end is exclusive: Location 3 with Length 4 gives 7.
			get { return Location + Length; }
		}

		public bool IsNotFound {
			get { return Location < 0 || Equals (NotFoundRange); }
		}

		public bool ContainsLocation (int location)
		{
			// Locations 3 to 6 pass for (3, 4), and 7 fails; a Length of 0 or less contains
			// nothing.
			return location >= Location && location - Location < Length;
		}

		public static CVRange Union (CVRange range1, CVRange range2)
		{
			// Covers both ranges plus any gap between them: (2, 3) and (8, 1) give (2, 7).
			return new CVRange (Math.Min (range1.Location, range2.Location), 
				Math.Max (range1.Max, range2.Max) - Math.Min (range1.Location, range2.Location));
		}

		public static CVRange Intersect (CVRange range1, CVRange range2)
		{
			// Disjoint ranges get Length 0 through Math.Max: (2, 3) and (8, 1) give (8, 0).
			return new CVRange (Math.Max (range1.Location, range2.Location), 
				Math.Max (0, Math.Min (range1.Max, range2.Max) - Math.Max (range1.Location, range2.Location)));
		}

		public override bool Equals (object obj)
		{
			if ((object)this == obj)
				return true;
			if (!(obj is CVRange))
				return false;
			CVRange other = (CVRange)obj;
			return Location == other.Location && Length == other.Length;
		}
		
		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public override string ToString ()
		{
			return string.Format("[CVRange: Location={0}, Length={1}]", Location, Length);
		}


	}
}
