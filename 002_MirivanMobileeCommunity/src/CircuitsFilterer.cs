/*
 * Narrows sequences of circuits through an optional function held by each instance. Each static
 * factory builds a new instance. With no function, Match returns its input unchanged; otherwise it
 * returns whatever the function yields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirivan.Mobile.eCommunity
{
	[Obsolete]
	public class CircuitsFilterer : ICircuitsFilterer
	{
		public delegate IEnumerable<Circuit> CircuitsFiltererMatcherFunc(IEnumerable<Circuit> circuits);

		private CircuitsFiltererMatcherFunc _matcher;
		
		#region Singleton

		private CircuitsFilterer(CircuitsFiltererMatcherFunc matcher = null)
		{
			_matcher = matcher;
		}

		public IEnumerable<Circuit> Match(IEnumerable<Circuit> circuits)
		{
			if (_matcher != null) return _matcher(circuits);
			return circuits;
		}

		public static ICircuitsFilterer Default
		{
			get { return new CircuitsFilterer(); }
		}

		public static ICircuitsFilterer WithMatcher(CircuitsFiltererMatcherFunc matcher)
		{
			return new CircuitsFilterer(matcher);
		}

		/// <summary>
		/// The per-circuit predicate is wrapped in a lazy Where, so it runs only when the returned
		/// sequence is enumerated.
		/// </summary>
		public static ICircuitsFilterer WithSingleMatcher(Func<Circuit, bool> matcher)
		{
			return new CircuitsFilterer(
				(IEnumerable<Circuit> circuits) =>
				{
					return circuits.Where(matcher);
				});
		}

		#endregion Singleton
	}
}
