using System;
using System.Collections.Generic;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.Toolkit
{
	public static class IEnumerable_ForEach
	{
		/// <summary>
		/// Executes the <paramref name="action"/> on each item of the source.
		/// </summary>
		/// <param name="action">The action to apply on each item.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void ForEach <T> (this IEnumerable<T> This, Action<T> action)
		{
			// A null action is rejected before enumeration starts, so no item is visited.
			action.ThrowIfNull ("action");

			foreach (var item in This) {
				action (item);
			}
		}

		/// <summary>
		/// Executes the specified <paramref name="action"/> on each item of the source,
		/// also providing the index of the item along with it.
		/// </summary>
		/// <param name="action">The action to specify on each item and its index.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void ForEach <T> (this IEnumerable<T> This, Action<int, T> action)
		{
			action.ThrowIfNull ("action");

			// The index is zero-based and counts items in enumeration order.
			var index = 0;
			foreach (var item in This) {
				// The index is incremented after the call, so the first item gets 0.
				action (index++, item);
			}
		}
	}
}
