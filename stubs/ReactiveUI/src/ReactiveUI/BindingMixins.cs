// Stand-in for ReactiveUI's BindTo and InvokeCommand (ReactiveUI 6): push an observable's values into a property or a command.
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Windows.Input;

namespace ReactiveUI
{
	public static class BindingMixins
	{
		// Each value is written to target's property path; an error is logged and ends the binding.
		public static IDisposable BindTo<TValue, TTarget, TTValue> (this IObservable<TValue> This, TTarget target, Expression<Func<TTarget, TTValue>> property)
		{
			var members = PropertyPath.Members (property);
			return This.Subscribe (value => PropertyPath.Set (target, members, value),
				ex => Trace.TraceError ("BindTo {0} failed: {1}", property, ex));
		}

		// Each value executes the command the selector names, when it can execute with that value.
		public static IDisposable InvokeCommand<T, TTarget> (this IObservable<T> This, TTarget target, Expression<Func<TTarget, ICommand>> commandProperty)
		{
			var command = commandProperty.Compile ();
			return This.Subscribe (value => {
				var cmd = command (target);
				if (cmd != null && cmd.CanExecute (value))
					cmd.Execute (value);
			});
		}
	}
}
