/*
 * Formats a TimeSpan as a short French string of its nonzero parts, e.g. 1 day 2 hours 5 seconds
 * gives "1 j 2 h 5 sec"; zero or negative spans give an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class TimeSpan_Extension
	{
		public static string ToStringAbbreviatedFrench (this TimeSpan This)
		{
			var list = new List <string> ();
			if (This.Days > 0) list.Add (This.ToString ("%d' j'"));
			if (This.Hours > 0) list.Add (This.ToString ("%h' h'"));
			if (This.Minutes > 0) list.Add (This.ToString ("%m' min'"));
			if (This.Seconds > 0) list.Add (This.ToString ("%s' sec'"));

			return string.Join (" ", list);
		}
	}
}
