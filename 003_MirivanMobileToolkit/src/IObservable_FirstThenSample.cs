/*
 * Emits the first item at once, then throttles later items by sampling.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive;

namespace Mirivan.Mobile.Toolkit
{
	public static class IObservable_FirstThenSample
	{
		public static IObservable <TSource> FirstThenSample <TSource> (this IObservable <TSource> self, TimeSpan interval)
		{
			// Subscribes to the source twice: Take(1) gives the first item, and Skip(1).Sample
			// emits at most the latest later item per interval. A cold source runs once per
			// subscription.
			var firstSource = self.Take (1);
			var followingSources = self.Skip (1).Sample (interval);
			return firstSource.Merge (followingSources);
		}

		public static IObservable <TSource> FirstThenSample <TSource> (this IObservable <TSource> self, TimeSpan interval, System.Reactive.Concurrency.IScheduler scheduler)
		{
			var firstSource = self.Take (1);
			var followingSources = self.Skip (1).Sample (interval, scheduler);
			return firstSource.Merge (followingSources);
		}
	}
}
