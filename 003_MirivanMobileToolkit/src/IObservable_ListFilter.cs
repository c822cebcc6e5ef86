/*
 * Passes only indices that lie within the list the selector picks from the target.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Reactive.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class IObservable_ListFilter
	{
		public static IObservable<int> WhereIndexIsValidForList <TTarget, T> (this IObservable<int> This, TTarget target, Expression<Func<TTarget, IEnumerable<T>>> listSelector)
		{
			// Compiles the expression and counts the list for every index, so each check uses the
			// list's current size.
			return This.Where (index => 0 <= index && index < listSelector.Compile ()(target).Count ());
		}
	}
}
