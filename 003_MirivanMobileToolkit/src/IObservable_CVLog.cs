/*
 * Adds logging to observables: CVLogIt logs values and errors while passing them through, and
 * CVCatchAndLogIt subscribes, logs them and returns the subscription.
 */
using System;
using System.Reactive.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class IObservable_CVLog
	{
		public static IObservable<T> CVLogIt<T> (this IObservable<T> This, CVLogLevel level = CVLogLevel.Debug)
		{
			return This.Do (o => CVLog.Log (level, o), ex => CVLog.Log (level, ex));
		}

		public static IDisposable CVCatchAndLogIt<T> (this IObservable<T> This, CVLogLevel level = CVLogLevel.Debug)
		{
			return This.Subscribe (o => CVLog.Log (level, o), ex => CVLog.Log (level, ex));
		}
	}
}
