/*
 * Splits a reference-type observable by nullness: WhereNotNull drops null items, and WhereNull
 * keeps only them; both preserve order and completion.
 */
using System;
using System.Reactive.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class IObservable_WhereNotNull_Extension
	{
		public static IObservable<T> WhereNotNull<T> (this IObservable<T> This) where T : class
		{
			return This.Where (x => x != null);
		}

		public static IObservable<T> WhereNull<T> (this IObservable<T> This) where T : class
		{
			return This.Where (x => x == null);
		}
	}
}
