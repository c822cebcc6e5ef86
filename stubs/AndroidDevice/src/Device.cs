// Stand-in for the Android phone that runs the app: its storage is a data folder (a new folder is a fresh install,
// the same folder again a restart; Wipe empties it), its main thread a dedicated thread running the main looper
// (with its SynchronizationContext, and RxApp.MainThreadScheduler posting to it; RxApp.TaskpoolScheduler is one
// it watches). Boot does what a phone does when the app's icon is tapped: it finds the app's [Application] class
// and its MainLauncher activity, creates the application and calls OnCreate, then starts the launcher activity.
// Typed commands (Run) are posted to the main thread and awaited; Wait lets the app settle. Disposing it ends the
// app's process (its camera and geolocators let go). Programs and tests drive the same class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace AndroidDevice
{
	public partial class Device : IDisposable
	{
		readonly Thread _main;
		readonly ManualResetEventSlim _ready = new ManualResetEventSlim ();
		Looper _looper;
		volatile bool _running, _quit;
		ContextHost _previousHost;
		System.Reactive.Concurrency.IScheduler _previousScheduler;

		public Device (string root, string assetsDir = null)
		{
			Root = Path.GetFullPath (root);
			App = Assembly.Load ("BrilaNex");
			Directory.CreateDirectory (Root);
			Idle.Watch ();
			Timeout = TimeSpan.FromSeconds (30);
			_main = new Thread (MainLoop) { IsBackground = true, Name = "main" };
			_main.Start ();
			_ready.Wait ();
			Host = new DeviceHost (Root, "com.mirivan.brilanex", _looper);
			Host.Assets = new AssetManager (assetsDir ?? AppAssetsDir (App) ?? Directory.CreateDirectory (Path.Combine (Root, "assets")).FullName);
		}

		public string Root { get; private set; }
		public Assembly App { get; private set; }
		public DeviceHost Host { get; private set; }
		public Application Application { get; private set; }

		// The longest a `wait` lasts.
		public TimeSpan Timeout { get; set; }

		// Exceptions the app let through on the main thread (the app would have crashed), newest last.
		public List<Exception> Crashes { get; } = new List<Exception> ();

		// The app's files folder (Environment.SpecialFolder.Personal, as on Android), where it keeps its database.
		public string Files {
			get { return Path.Combine (Host.DataDir, "files"); }
		}

		public Activity Current {
			get { return OnMain (() => Host.Top); }
		}

		// Empties a data folder: the next boot on it is a fresh install.
		public static void Wipe (string root)
		{
			if (!Directory.Exists (root))
				return;
			foreach (var dir in Directory.GetDirectories (root))
				Directory.Delete (dir, true);
			foreach (var file in Directory.GetFiles (root))
				File.Delete (file);
		}

		// The app's Assets/ folder beside its project, found above the program (null when the app ships none).
		static string AppAssetsDir (Assembly app)
		{
			var folder = Path.GetFileNameWithoutExtension (app.Location);
			for (var dir = new DirectoryInfo (AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
				var project = dir.GetDirectories ().FirstOrDefault (d => d.GetFiles (folder + ".csproj").Length > 0);
				if (project != null) {
					var assets = Path.Combine (project.FullName, "Assets");
					return Directory.Exists (assets) ? assets : null;
				}
			}
			return null;
		}

		void MainLoop ()
		{
			Looper.PrepareMainLooper ();
			_looper = Looper.MainLooper;
			_ready.Set ();
			while (!_quit) {
				_running = true;
				try {
					_looper.RunUntilIdle ();
				} catch (Exception e) {
					lock (Crashes)
						Crashes.Add (e);
					Console.Error.WriteLine ("crash on the main thread: " + e);
				} finally {
					_running = false;
				}
				_looper.WaitForWork (TimeSpan.FromMilliseconds (500));
			}
		}

		// Runs a function on the main thread and gives its result (its exception is thrown here).
		public T OnMain<T> (Func<T> function)
		{
			if (_looper.IsCurrentThread)
				return function ();
			T result = default (T);
			Exception error = null;
			using (var done = new ManualResetEventSlim ()) {
				_looper.Post (() => {
					try {
						result = function ();
					} catch (Exception e) {
						error = e;
					} finally {
						done.Set ();
					}
				});
				done.Wait ();
			}
			if (error is DeviceException)
				throw error;
			if (error != null)
				throw new DeviceException (error.GetType ().Name + ": " + error.Message, error);
			return result;
		}

		public void OnMain (Action action)
		{
			OnMain<object> (() => {
				action ();
				return null;
			});
		}

		// Starts the app as the launcher does: the application first (once per boot), then the MainLauncher activity.
		public void Boot ()
		{
			Environment.SetEnvironmentVariable ("XDG_DOCUMENTS_DIR", Directory.CreateDirectory (Files).FullName);
			_previousHost = ContextHost.Current;
			_previousScheduler = ReactiveUI.RxApp.MainThreadScheduler;
			ContextHost.Current = Host;
			ReactiveUI.RxApp.MainThreadScheduler = new MainThreadScheduler (_looper);
			ReactiveUI.RxApp.TaskpoolScheduler = PoolScheduler.Instance;
			ResourceIdManager.AppAssembly = App;
			ResourceIdManager.UpdateIdValues ();
			var types = App.GetTypes ();
			var applicationType = types.Single (t => typeof (Application).IsAssignableFrom (t) && t.IsDefined (typeof (ApplicationAttribute), false));
			OnMain (() => {
				Application = (Application)Activator.CreateInstance (applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
				Host.Application = Application;
				Application.OnCreate ();
			});
			Launch ();
		}

		// The launcher icon tapped: the MainLauncher activity starts in a new task; an app in the background comes back
		// to its top activity (nothing happens while the app shows).
		public void Launch ()
		{
			var launcher = App.GetTypes ().Single (t => t.GetCustomAttributes (typeof (ActivityAttribute), false).Cast<ActivityAttribute> ().Any (a => a.MainLauncher));
			OnMain (() => {
				if (Host.Top != null) {
					Host.Foreground ();
					return;
				}
				var intent = new Intent ("android.intent.action.MAIN") { ComponentType = launcher };
				intent.AddCategory ("android.intent.category.LAUNCHER");
				intent.AddFlags (ActivityFlags.NewTask);
				Host.StartActivity (Application, intent);
			});
		}

		// The home button: the app goes to the background, and Android tells it its UI is hidden.
		public void Home ()
		{
			OnMain (() => {
				Host.Background ();
				Application.OnTrimMemory (TrimMemory.UiHidden);
			});
		}

		// The system short of memory while the app is in the background.
		public void LowMemory ()
		{
			OnMain (() => {
				Application.OnTrimMemory (TrimMemory.Moderate);
				Application.OnLowMemory ();
			});
		}

		// Lets the app settle (see Idle); false when it is still busy after the timeout.
		public bool Wait (TimeSpan? timeout = null)
		{
			return Idle.WaitForIdle (() => Idle.IsBusy (_looper, _running), timeout ?? Timeout);
		}

		public void Dispose ()
		{
			_quit = true;
			if (_looper != null)
				_looper.Quit ();
			_main.Join (TimeSpan.FromSeconds (5));
			Android.Hardware.Camera.ReleaseAll ();
			Xamarin.Geolocation.Geolocator.StopAll ();
			if (_previousHost != null) {
				ContextHost.Current = _previousHost;
				ReactiveUI.RxApp.MainThreadScheduler = _previousScheduler;
			}
		}
	}

	public class DeviceException : Exception
	{
		public DeviceException (string message, Exception inner = null) : base (message, inner)
		{
		}
	}
}
