using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public class LambdaEqualityComparer<T> : IEqualityComparer<T>
	{
		public Func<T, T, bool> OnEquals  { get; set; }
		public Func<T, int> OnGetHashCode { get; set; }

		public bool Equals (T x, T y)
		{
			// Both delegates are invoked directly, so whichever one gets used must be set.
			return OnEquals (x, y);
		}

		public int GetHashCode (T obj) 
		{
			return OnGetHashCode (obj);
		}
	}

	public static class IEnumerable_LambdaEquality
	{
        /// <summary>
        /// Determines whether two sequences are equal by comparing their respective elements with the given lambda expressions.
        /// </summary>
        /// <returns><c>true</c> if this instance is equal the specified other given onEquals onGetHashCode; otherwise, <c>false</c>.</returns>
        /// <param name="This">The current instance.</param>
        /// <param name="other">The sequence to compare the current instance's elements to.</param>
        /// <param name="onEquals">The lambda expression to evaluate whether two elements are equal.</param>
        /// <param name="onGetHashCode">The lambda expression to evaluate the hash-code of an element.</param>
        /// <typeparam name="T">The type of the elements in the respective sequences.</typeparam>
        public static bool SequenceEqual <T> (this IEnumerable<T> This, IEnumerable<T> other, Func<T,T,bool> onEquals, Func<T,int> onGetHashCode = null)
		{
            // Enumerable.SequenceEqual calls only Equals on the comparer, so a null onGetHashCode
            // works here. Elements must match in count and order.
            return This.SequenceEqual(other, new LambdaEqualityComparer<T>() { OnEquals = onEquals, OnGetHashCode = onGetHashCode });
		}
	}
}
