// Stand-in for the Android phone's task-pool scheduler (ReactiveUI's RxApp.TaskpoolScheduler): work runs on the
// thread pool at its due time, and the device can tell when its delayed work (a throttle, a delay) is next due, as
// it can for the main looper, so `wait` does not end while such work is about to run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;

namespace AndroidDevice
{
	public class PoolScheduler : LocalScheduler
	{
		public static readonly PoolScheduler Instance = new PoolScheduler ();

		readonly Dictionary<object, DateTime> _pending = new Dictionary<object, DateTime> ();

		public DateTime? NextDueTime {
			get {
				lock (_pending)
					return _pending.Count == 0 ? (DateTime?)null : _pending.Values.Min ();
			}
		}

		public override IDisposable Schedule<TState> (TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			var key = new object ();
			lock (_pending)
				_pending [key] = DateTime.UtcNow + Scheduler.Normalize (dueTime);
			Action done = () => {
				lock (_pending)
					_pending.Remove (key);
			};
			var work = TaskPoolScheduler.Default.Schedule (state, dueTime, (scheduler, s) => {
				try {
					return action (this, s);
				} finally {
					done ();
				}
			});
			return new CompositeDisposable (work, Disposable.Create (done));
		}
	}
}
