/*
 * Finds substrings of a string as CVRange values. RangeOfText searches one window.
 * RangesOfOccurrenceOfText repeats that search while moving the window start past each match, and
 * EnumerateSubstrings hands each collected match to a callback. Overloads without a range use the
 * whole string, starting at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class String_CVRange_Extension
	{
		public static CVRange Range(this string This)
		{
			return new CVRange (0, This.Length);
		}

		public static CVRange RangeOfText(this string This, string text, StringComparison comparaisonType = StringComparison.Ordinal)
		{
			return RangeOfText (This, text, This.Range(), comparaisonType);
		}

		public static CVRange RangeOfText(this string This, string text, CVRange inRange, StringComparison comparaisonType = StringComparison.Ordinal)
		{
			if (String.IsNullOrEmpty (text)) {
				return CVRange.NotFoundRange;
			}

			CVRange rangeOfText = new CVRange ();
			// Location is what IndexOf returns, -1 when the text is absent; Length is set to the
			// text length either way.
			rangeOfText.Location = This.IndexOf (text, inRange.Location, inRange.Length, comparaisonType);
			rangeOfText.Length = text.Length;

			return rangeOfText;
		}

		public static CVRange[] RangesOfOccurrenceOfText(this string This, string text, StringComparison comparaisonType = StringComparison.Ordinal)
		{
			return RangesOfOccurrenceOfText (This, text, This.Range (), comparaisonType);
		}

		public static CVRange[] RangesOfOccurrenceOfText(this string This, string text, CVRange inRange, StringComparison comparaisonType = StringComparison.Ordinal)
		{
			if (String.IsNullOrEmpty (text)) {
				return new CVRange[]{};
			}

			CVRange found = inRange;
			var list = new List<CVRange> ();
			int end = inRange.Location + inRange.Length;

			// found starts as inRange to enter the loop. The window end stays fixed while its
			// start moves to each match's Max.
			while (!found.IsNotFound) {
				found = This.RangeOfText (text, inRange, comparaisonType);
				if (!found.IsNotFound) {
					list.Add (found);
					inRange.Location = found.Max;
					inRange.Length = end - found.Max;
				}
			}

			return list.ToArray ();
		}

		public static void EnumerateSubstrings(this string This, string substring, Func<CVRange, string, bool> enumerator)
		{
			This.EnumerateSubstrings (substring, This.Range (), enumerator);
		}

		public static void EnumerateSubstrings(this string This, string substring, CVRange inRange, Func<CVRange, string, bool> enumerator)
		{
			This.EnumerateSubstrings (substring, inRange, StringComparison.Ordinal, enumerator);
		}

		public static void EnumerateSubstrings(this string This, string substring, CVRange inRange, StringComparison comparaisonType, Func<CVRange, string, bool> enumerator)
		{
			// An empty substring returns before the null check, so a null enumerator is not
			// reported in that case.
			if (String.IsNullOrEmpty (substring)) {
				return;
			}

			if (enumerator == null) {
				throw new ArgumentNullException ("enumerator");
			}

			// All matches are found before the first callback; returning true from it stops the
			// enumeration.
			foreach (var range in This.RangesOfOccurrenceOfText (substring, inRange, comparaisonType).ToList ()) {
				if (enumerator (range, substring)) {
					return;
				}
			}
		}



	}
}
