// Stand-in for nothing on the phone: how the device tells that the app has settled (the `wait` command). The app
// is idle when, for a quiet period without a break, neither the main looper nor the task-pool scheduler has work
// due (delayed work counts once it is due within the horizon), no HTTP request of the process is in flight
// (counted from HttpClient's diagnostic events, which WebClient's requests go through too), the thread pool has no
// queued work and no more workers running than the fewest seen (other than the waiting thread); workers alone keep
// it busy for WorkersLimit at most (a worker that never ends, e.g. one blocked, does not hold `wait` to its timeout).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.OS;

namespace AndroidDevice
{
	public static class Idle
	{
		public static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds (300);
		public static readonly TimeSpan Horizon = TimeSpan.FromSeconds (2);
		public static readonly TimeSpan WorkersLimit = TimeSpan.FromSeconds (2);

		static int _inFlight, _fewestWorkers = int.MaxValue;

		static Idle ()
		{
			DiagnosticListener.AllListeners.Subscribe (new Observer<DiagnosticListener> (listener => {
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe (new Observer<KeyValuePair<string, object>> (OnHttpEvent), name => true);
			}));
		}

		static void OnHttpEvent (KeyValuePair<string, object> e)
		{
			if (e.Key == "System.Net.Http.HttpRequestOut.Start")
				Interlocked.Increment (ref _inFlight);
			else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
				Interlocked.Decrement (ref _inFlight);
		}

		// Starts counting HTTP requests (before the app makes any).
		public static void Watch ()
		{
		}

		public static int HttpInFlight {
			get { return Volatile.Read (ref _inFlight); }
		}

		// Whether the app is busy now, workers aside; busyMain tells whether the main thread is running work.
		public static bool IsBusy (Looper looper, bool busyMain)
		{
			var next = looper.NextDueTime;
			var pool = PoolScheduler.Instance.NextDueTime;
			return busyMain || (next != null && next.Value <= DateTime.UtcNow + Horizon) || (pool != null && pool.Value <= DateTime.UtcNow + Horizon)
				|| HttpInFlight > 0 || ThreadPool.PendingWorkItemCount > 0;
		}

		// Whether more pool workers than the fewest seen are running work (the calling thread left out).
		static bool WorkersBusy ()
		{
			int available, ports, max;
			ThreadPool.GetAvailableThreads (out available, out ports);
			ThreadPool.GetMaxThreads (out max, out ports);
			var running = max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
			_fewestWorkers = Math.Min (_fewestWorkers, running);
			return running > _fewestWorkers;
		}

		// Waits until the app has been idle for the quiet period (true) or the timeout passes (false).
		public static bool WaitForIdle (Func<bool> busy, TimeSpan timeout)
		{
			var end = DateTime.UtcNow + timeout;
			var quietSince = DateTime.UtcNow;
			DateTime? workersSince = null;
			while (true) {
				var now = DateTime.UtcNow;
				if (busy ()) {
					quietSince = now;
					workersSince = null;
				} else if (WorkersBusy ()) {
					workersSince = workersSince ?? now;
					if (now - workersSince < WorkersLimit)
						quietSince = now;
				} else {
					workersSince = null;
				}
				if (now - quietSince >= Quiet)
					return true;
				if (now > end)
					return false;
				Thread.Sleep (10);
			}
		}

		class Observer<T> : IObserver<T>
		{
			readonly Action<T> _next;

			public Observer (Action<T> next)
			{
				_next = next;
			}

			public void OnNext (T value) { _next (value); }
			public void OnError (Exception error) { }
			public void OnCompleted () { }
		}
	}
}
