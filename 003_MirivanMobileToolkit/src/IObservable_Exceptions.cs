/*
 * Extensions for observables that carry or raise exceptions.
 */
using System;
using System.Reactive.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class IObservable_Exceptions
	{
		/// <summary>
		/// Unpacks an observable <see cref="AggregateException"/> into an observable of its inner exception.
		/// </summary>
		/// <param name="self">Self.</param>
		public static IObservable<Exception> FlattenAggregateException (this IObservable<Exception> self)
		{
			// Keeps only the first inner exception; an AggregateException with no inner exceptions
			// becomes null.
			return self.Select (ex => {
				if (ex is AggregateException) {
					ex = (ex as AggregateException).InnerException;
				}
				return ex;
			});
		}

		public static IObservable <T> RecoverElseRethrow <T> (this IObservable<T> self, Func <IObservable <T>> recover)
		{
			return self.RecoverElseRethrow <T, Exception> (recover);
		}

		public static IObservable <T> RecoverElseRethrow <T, TException> (this IObservable<T> self, Func <IObservable <T>> recover) where TException : Exception
		{
			// On a TException failure, this subscribes to recover(); if that also fails, the
			// original exception is raised, not the recovery's. Other exception types pass through
			// untouched.
			return self.Catch<T, TException> (excep => recover ().Catch<T, Exception> (_ => Observable.Throw <T> (excep)));
		}
	}
}
