/*
 * Extension methods turn a DateTime into the first or last whole second of its day.
 */
using System;

using Mirivan.Mobile;

namespace Mirivan.Mobile.Toolkit
{
	public static class DateTime_Beginning_End_OfTheDay
	{
		public static DateTime BeginningOfTheDay (this DateTime self)
		{
			return new DateTime (self.Year, self.Month, self.Day, 0, 0, 0);
		}

		public static DateTime EndOfTheDay (this DateTime self)
		{
			// The result has Unspecified kind, and an input such as 23:59:59.5 lies after this
			// value.
			return new DateTime (self.Year, self.Month, self.Day, 23, 59, 59);
		}
	}
}
