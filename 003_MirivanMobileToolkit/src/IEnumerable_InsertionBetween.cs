/*
 * Builds a lazy sequence with factory-made items placed between the source items, and optionally
 * at both ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class IEnumerable_InsertionBetween
	{
		public static IEnumerable<T> InsertItemBetweenItems <T> (this IEnumerable<T> This, Func<T> itemCreationFactory, bool includeExtremities = true)
		{
			itemCreationFactory.ThrowIfNull ("itemCreationFactory");
			var lastIndex = This.Count () - 1;
			// With includeExtremities, [a,b] becomes [x,a,x,b,x]; without it, [a,x,b]. Count()
			// runs over the source up front, and the factory runs again on every enumeration of
			// the result.
			return This.SelectMany ((current, i) => {
				T[] collection = null;
				if (includeExtremities) {
					if (i == 0) {
						collection = new[]{ itemCreationFactory (), current, itemCreationFactory () };
					} else {
						collection = new[]{ current, itemCreationFactory () };
					}
				} else {
					if (i == lastIndex) {
						collection = new[]{ current };
					} else {
						collection = new[]{ current, itemCreationFactory () };
					}
				}
				return collection;
			});
		}
	}
}
