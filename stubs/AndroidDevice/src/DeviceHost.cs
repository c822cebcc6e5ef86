// Stand-in for the Android phone's activity manager: the app's one task as a back stack of activities. Starts,
// finishes and results are posted to the main thread and run there in Android's order (the top is paused, the
// new one created, started and resumed, the old one stopped); ClearTask|NewTask empties the stack, ClearTop
// finishes the activities above the target's last instance (and the instance itself unless SingleTop, which
// hands it the intent), SingleTop reuses the top; a finished activity gives its result to the one that started
// it for one, and the one below it comes back; FinishActivity also drops a start with that request code that has
// not run yet, as Android's activity manager holds the started activity at once. Intents that none of the app's activities answers went to other
// apps (Outside).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidDevice
{
	public class DeviceHost : ContextHost
	{
		readonly Dictionary<Activity, Activity> _requesters = new Dictionary<Activity, Activity> ();
		readonly List<Tuple<Activity, int>> _pending = new List<Tuple<Activity, int>> ();
		readonly Looper _main;

		public DeviceHost (string root, string packageName, Looper main) : base (root, packageName)
		{
			_main = main;
			Stack = new List<Activity> ();
			Outside = new List<Intent> ();
		}

		// The back stack, bottom first.
		public List<Activity> Stack { get; private set; }

		// Intents sent to other apps (a browser, the dialer, ...), newest last.
		public List<Intent> Outside { get; private set; }

		public Activity Top {
			get { return Stack.Count == 0 ? null : Stack [Stack.Count - 1]; }
		}

		void OnMain (Action action)
		{
			_main.Post (action);
		}

		public override void StartActivity (Context from, Intent intent)
		{
			OnMain (() => Launch (from as Activity, intent, -1));
		}

		public override void StartActivityForResult (Activity from, Intent intent, int requestCode)
		{
			var start = Tuple.Create (from, requestCode);
			lock (_pending)
				_pending.Add (start);
			OnMain (() => {
				bool dropped;
				lock (_pending)
					dropped = !_pending.Remove (start);
				if (!dropped)
					Launch (from, intent, requestCode);
			});
		}

		public override void Finish (Activity activity)
		{
			OnMain (() => Remove (activity));
		}

		public override void FinishActivity (Activity from, int requestCode)
		{
			lock (_pending)
				_pending.RemoveAll (p => p.Item1 == from && p.Item2 == requestCode);
			OnMain (() => {
				foreach (var started in Stack.Where (a => a.RequestCode == requestCode && _requesters.TryGetValue (a, out var r) && r == from).ToArray ())
					Remove (started);
			});
		}

		// The activity class an intent starts: the one it names, else the app's activity whose filter fits.
		public Type Resolve (Intent intent)
		{
			return intent.ComponentType ?? PackageManager.QueryIntentActivities (intent, 0).Select (r => r.ActivityType).FirstOrDefault (t => t != null);
		}

		void Launch (Activity from, Intent intent, int requestCode)
		{
			var type = Resolve (intent);
			if (type == null) {
				Outside.Add (intent);
				return;
			}
			var flags = intent.Flags;
			var leaving = new List<Activity> ();
			if ((flags & (ActivityFlags.ClearTask | ActivityFlags.NewTask)) == (ActivityFlags.ClearTask | ActivityFlags.NewTask)) {
				leaving.AddRange (Stack);
			} else if ((flags & ActivityFlags.ClearTop) != 0) {
				var index = Stack.FindLastIndex (a => a.GetType () == type && !a.IsFinishing);
				if (index >= 0) {
					leaving.AddRange (Stack.Skip (index + 1));
					if ((flags & ActivityFlags.SingleTop) != 0) {
						foreach (var a in leaving)
							Destroy (a);
						Deliver (Stack [index], intent);
						return;
					}
					leaving.Add (Stack [index]);
				}
			} else if ((flags & ActivityFlags.SingleTop) != 0 && Top != null && Top.GetType () == type) {
				Deliver (Top, intent);
				return;
			}
			var previous = Top;
			if (previous != null && previous.State == ActivityState.Resumed)
				previous.PerformPause ();
			var activity = Activity.Create (type, intent);
			activity.RequestCode = requestCode;
			if (requestCode >= 0 && from != null)
				_requesters [activity] = from;
			Stack.Add (activity);
			activity.PerformCreate (null);
			if (!activity.IsFinishing) {
				activity.PerformStart ();
				activity.PerformResume ();
			}
			foreach (var a in leaving)
				Destroy (a);
			if (previous != null && Stack.Contains (previous) && previous.State == ActivityState.Paused)
				previous.PerformStop ();
		}

		// The home button: the top activity is paused and stopped and stays on the stack; Foreground brings it back.
		public void Background ()
		{
			if (Top != null && Top.State == ActivityState.Resumed)
				Top.PerformPause ();
			if (Top != null && Top.State == ActivityState.Paused)
				Top.PerformStop ();
		}

		public void Foreground ()
		{
			if (Top != null)
				Bring (Top);
		}

		// An intent for a running activity: it is paused, told, and resumed.
		static void Deliver (Activity activity, Intent intent)
		{
			var resumed = activity.State == ActivityState.Resumed;
			if (resumed)
				activity.PerformPause ();
			activity.PerformNewIntent (intent);
			Bring (activity);
		}

		static void Bring (Activity activity)
		{
			if (activity.State == ActivityState.Stopped)
				activity.PerformRestart ();
			else if (activity.State == ActivityState.Created)
				activity.PerformStart ();
			if (activity.State != ActivityState.Resumed)
				activity.PerformResume ();
		}

		// A finished activity leaves the stack; when it was on top, the one below comes back (with its result).
		void Remove (Activity activity)
		{
			if (!Stack.Contains (activity))
				return;
			var wasTop = activity == Top;
			if (activity.State == ActivityState.Resumed)
				activity.PerformPause ();
			Stack.Remove (activity);
			Activity requester;
			if (_requesters.TryGetValue (activity, out requester) && Stack.Contains (requester))
				requester.PerformActivityResult (activity.RequestCode, activity.ResultCode, activity.ResultData);
			if (wasTop && Top != null)
				Bring (Top);
			Destroy (activity);
		}

		void Destroy (Activity activity)
		{
			Stack.Remove (activity);
			_requesters.Remove (activity);
			if (activity.State == ActivityState.Destroyed)
				return;
			if (activity.State == ActivityState.Resumed)
				activity.PerformPause ();
			if (activity.State != ActivityState.Created && activity.State != ActivityState.Stopped)
				activity.PerformStop ();
			activity.PerformDestroy ();
			Dialog[] dialogs;
			lock (Dialogs)
				dialogs = Dialogs.Where (d => d.Context == activity).ToArray ();
			foreach (var dialog in dialogs)
				dialog.Dismiss ();
		}
	}
}
