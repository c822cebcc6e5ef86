// Stand-in for ReactiveUI.RxApp (ReactiveUI 6): the app's main-thread and task-pool schedulers.
using System.Reactive.Concurrency;

namespace ReactiveUI
{
	public static class RxApp
	{
		// The device points this at its main thread; until then work runs on the calling thread.
		public static IScheduler MainThreadScheduler { get; set; } = CurrentThreadScheduler.Instance;

		// The device points this at a scheduler it watches for delayed work.
		public static IScheduler TaskpoolScheduler { get; set; } = TaskPoolScheduler.Default;
	}
}
