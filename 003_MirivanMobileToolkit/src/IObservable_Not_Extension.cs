/*
 * Inverts every boolean the source emits, keeping timing and completion.
 */
using System;
using System.Reactive.Linq;

namespace Mirivan.Mobile.Toolkit
{
	public static class IObservable_Not_Extension
	{
		public static IObservable<bool> Not (this IObservable<bool> self)
		{
			return self.Select (x => !x);
		}
	}
}
