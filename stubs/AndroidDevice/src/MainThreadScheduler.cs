// Stand-in for the Android phone's main-thread scheduler (ReactiveUI's, over the main Handler): Rx work for
// RxApp.MainThreadScheduler is posted to the main looper at its due time; disposing it before then drops it.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using Android.OS;

namespace AndroidDevice
{
	public class MainThreadScheduler : LocalScheduler
	{
		readonly Looper _looper;

		public MainThreadScheduler (Looper looper)
		{
			_looper = looper;
		}

		public override IDisposable Schedule<TState> (TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			var cancel = new BooleanDisposable ();
			var work = new SingleAssignmentDisposable ();
			_looper.PostDelayed (() => {
				if (!cancel.IsDisposed)
					work.Disposable = action (this, state);
			}, (long)Scheduler.Normalize (dueTime).TotalMilliseconds);
			return new CompositeDisposable (cancel, work);
		}
	}
}
