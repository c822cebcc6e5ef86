/*
 * Filters a boolean observable down to only true or only false values, so each value passed is the
 * matched constant.
 */
using System;
using System.Reactive.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class IObservable_WhereBools
	{
		public static IObservable<bool> WhereTrue (this IObservable<bool> self)
		{
			return self.Where (x => x);
		}

		public static IObservable<bool> WhereFalse (this IObservable<bool> self)
		{
			return self.Where (x => !x);
		}
	}
}
