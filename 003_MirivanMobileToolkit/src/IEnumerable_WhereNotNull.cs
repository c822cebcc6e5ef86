/*
 * Lazily drops null items from a sequence of reference types, keeping the order of the rest.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class IEnumerable_WhereNotNull
	{
		public static IEnumerable<T> WhereNotNull <T> (this IEnumerable<T> This) where T : class
		{
			return This.Where (x => x != null);
		}
	}
}
