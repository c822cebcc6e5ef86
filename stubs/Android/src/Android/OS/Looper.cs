// Stand-in for Android.OS.Looper (Android host): the app's main thread and its message queue. The device calls
// PrepareMainLooper on the thread that is to be the main thread: it installs a SynchronizationContext posting to
// the queue (so awaits and Rx's ObserveOn come back to it). Work is posted with Post/PostDelayed (or Handler);
// the device runs it with RunUntilIdle (all work due now, including what it posts) and may wait for posted
// work with WaitForWork. Without a device (plain unit tests) there is no main looper.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
	public class Looper : Java.Lang.Object
	{
		readonly Thread _thread = Thread.CurrentThread;
		readonly List<Tuple<DateTime, long, Action>> _queue = new List<Tuple<DateTime, long, Action>> ();
		long _sequence;
		bool _quit;

		Looper ()
		{
			SynchronizationContext.SetSynchronizationContext (new LooperSynchronizationContext (this));
		}

		public static Looper MainLooper { get; private set; }

		public static void PrepareMainLooper ()
		{
			MainLooper = new Looper ();
		}

		/// <summary>Posts the action to the main thread, or runs it at once when there is none (no device).</summary>
		public static void PostToMain (Action action)
		{
			if (MainLooper == null)
				action ();
			else
				MainLooper.Post (action);
		}

		public bool IsCurrentThread {
			get { return Thread.CurrentThread == _thread; }
		}

		public void Quit ()
		{
			lock (_queue) {
				_quit = true;
				Monitor.PulseAll (_queue);
			}
			if (MainLooper == this)
				MainLooper = null;
		}

		public void Post (Action action)
		{
			PostDelayed (action, 0);
		}

		public void PostDelayed (Action action, long delayMillis)
		{
			lock (_queue) {
				_queue.Add (Tuple.Create (DateTime.UtcNow.AddMilliseconds (delayMillis), _sequence++, action));
				Monitor.PulseAll (_queue);
			}
		}

		Action TakeDue ()
		{
			lock (_queue) {
				Tuple<DateTime, long, Action> next = null;
				var now = DateTime.UtcNow;
				foreach (var item in _queue) {
					if (item.Item1 <= now && (next == null || item.Item1 < next.Item1 || (item.Item1 == next.Item1 && item.Item2 < next.Item2)))
						next = item;
				}
				if (next == null)
					return null;
				_queue.Remove (next);
				return next.Item3;
			}
		}

		// Runs the work due now, and the work it posts, on the calling (main) thread.
		public void RunUntilIdle ()
		{
			Action action;
			while ((action = TakeDue ()) != null)
				action ();
		}

		// Waits until some work is due (true) or the timeout passes or the looper quits (false).
		public bool WaitForWork (TimeSpan timeout)
		{
			var end = DateTime.UtcNow + timeout;
			lock (_queue) {
				while (!_quit) {
					var now = DateTime.UtcNow;
					var next = NextDueTime ?? DateTime.MaxValue;
					if (next <= now)
						return true;
					var wait = (next < end ? next : end) - now;
					if (wait <= TimeSpan.Zero)
						return false;
					Monitor.Wait (_queue, wait);
				}
				return false;
			}
		}

		// When the earliest pending work is due (null when there is none).
		public DateTime? NextDueTime {
			get {
				lock (_queue) {
					DateTime? next = null;
					foreach (var item in _queue)
						if (next == null || item.Item1 < next)
							next = item.Item1;
					return next;
				}
			}
		}

		class LooperSynchronizationContext : SynchronizationContext
		{
			readonly Looper _looper;

			public LooperSynchronizationContext (Looper looper)
			{
				_looper = looper;
			}

			public override void Post (SendOrPostCallback d, object state)
			{
				_looper.Post (() => d (state));
			}

			public override void Send (SendOrPostCallback d, object state)
			{
				if (_looper.IsCurrentThread) {
					d (state);
					return;
				}
				using (var done = new ManualResetEventSlim ()) {
					_looper.Post (() => {
						try {
							d (state);
						} finally {
							done.Set ();
						}
					});
					done.Wait ();
				}
			}

			public override SynchronizationContext CreateCopy ()
			{
				return this;
			}
		}
	}
}
