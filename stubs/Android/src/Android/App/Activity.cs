// Stand-in for Android.App.Activity (Android host): a screen of the app. It keeps its intent, window (decor view
// holding the content view), options menu, requested orientation and result, and runs its lifecycle when the
// device calls the Perform* methods, in Android's order: PerformCreate (OnCreate), PerformStart (OnStart, then
// OnPostCreate after a create), PerformResume (OnResume, OnPostResume; the window is attached and the options
// menu built), PerformPause, PerformStop, PerformRestart, PerformDestroy (window detached); PerformNewIntent,
// PerformActivityResult, PerformBackPressed, and the options menu through PerformCreateOptionsMenu /
// PerformOptionsItemSelected (OnCreatePanelMenu and OnMenuItemSelected, which the Support library's activities
// extend for their fragments); the platform fragments (FragmentManager) follow the lifecycle. StartActivity(ForResult),
// Finish and FinishActivity go to the ContextHost, where the device keeps its back stack.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public enum ActivityState
	{
		Initialized,
		Created,
		Started,
		Resumed,
		Paused,
		Stopped,
		Destroyed
	}

	public class Activity : Context
	{
		Window _window;
		LayoutInflater _layoutInflater;
		MenuInflater _menuInflater;
		bool _menuPosted;

		public Activity ()
		{
		}

		// Makes an activity of a class for an intent, as the device does when it starts one.
		public static Activity Create (Type activityType, Intent intent)
		{
			var activity = (Activity)System.Activator.CreateInstance (activityType);
			activity.Intent = intent;
			return activity;
		}

		public virtual Intent Intent { get; set; }

		public Application Application {
			get { return Host.Application; }
		}

		public Window Window {
			get { return _window ?? (_window = new Window (this)); }
		}

		public IWindowManager WindowManager {
			get { return Window.WindowManager; }
		}

		public virtual LayoutInflater LayoutInflater {
			get { return _layoutInflater ?? (_layoutInflater = LayoutInflater.From (this)); }
		}

		public virtual MenuInflater MenuInflater {
			get { return _menuInflater ?? (_menuInflater = new MenuInflater (this)); }
		}

		public virtual ScreenOrientation RequestedOrientation { get; set; }

		FragmentManager _fragmentManager;

		// The platform fragments (Android.App.Fragment); the Support library's have their own manager.
		public FragmentManager FragmentManager {
			get { return _fragmentManager ?? (_fragmentManager = new FragmentManager (this)); }
		}

		void DispatchFragments (int state)
		{
			if (_fragmentManager != null)
				_fragmentManager.Dispatch (state);
		}

		public string Title { get; set; }

		#region Host state

		public ActivityState State { get; private set; }
		public bool IsFinishing { get; private set; }

		// The request code the activity was started with by StartActivityForResult (-1 otherwise), set by the device.
		public int RequestCode { get; set; }
		public Result ResultCode { get; private set; }
		public Intent ResultData { get; private set; }

		// The options menu as last built (null before).
		public IMenu OptionsMenu { get; private set; }

		#endregion

		#region Content

		public virtual void SetContentView (int layoutResID)
		{
			var content = Window.ContentParent;
			content.RemoveAllViews ();
			LayoutInflater.Inflate (layoutResID, content, true);
		}

		public virtual void SetContentView (View view)
		{
			var content = Window.ContentParent;
			content.RemoveAllViews ();
			content.AddView (view, new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public virtual View FindViewById (int id)
		{
			return Window.DecorView.FindViewById (id);
		}

		public T FindViewById<T> (int id) where T : View
		{
			return (T)FindViewById (id);
		}

		public bool RequestWindowFeature (WindowFeatures featureId)
		{
			return Window.RequestFeature (featureId);
		}

		public void SetProgressBarIndeterminateVisibility (bool visible)
		{
			Window.ProgressVisible = visible;
		}

		public void RunOnUiThread (Action action)
		{
			var main = Looper.MainLooper;
			if (main == null || main.IsCurrentThread)
				action ();
			else
				main.Post (action);
		}

		#endregion

		#region Navigation

		public virtual void StartActivityForResult (Intent intent, int requestCode)
		{
			Host.StartActivityForResult (this, intent, requestCode);
		}

		public virtual void FinishActivity (int requestCode)
		{
			Host.FinishActivity (this, requestCode);
		}

		public void SetResult (Result resultCode)
		{
			SetResult (resultCode, null);
		}

		public void SetResult (Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public virtual void Finish ()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			Host.Finish (this);
		}

		public virtual void OnBackPressed ()
		{
			Finish ();
		}

		#endregion

		#region Lifecycle callbacks

		protected virtual void OnCreate (Bundle savedInstanceState)
		{
		}

		protected virtual void OnPostCreate (Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart ()
		{
		}

		protected virtual void OnResume ()
		{
		}

		protected virtual void OnPostResume ()
		{
		}

		protected virtual void OnPause ()
		{
		}

		protected virtual void OnStop ()
		{
		}

		protected virtual void OnDestroy ()
		{
		}

		protected virtual void OnNewIntent (Intent intent)
		{
		}

		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
		}

		protected virtual void OnSaveInstanceState (Bundle outState)
		{
		}

		public virtual void OnConfigurationChanged (Configuration newConfig)
		{
		}

		public virtual bool OnCreateOptionsMenu (IMenu menu)
		{
			return true;
		}

		public virtual bool OnOptionsItemSelected (IMenuItem item)
		{
			return false;
		}

		public virtual bool OnCreatePanelMenu (int featureId, IMenu menu)
		{
			return OnCreateOptionsMenu (menu);
		}

		public virtual bool OnMenuItemSelected (int featureId, IMenuItem item)
		{
			return OnOptionsItemSelected (item);
		}

		// Rebuilds the options menu, later on the main thread (at once when there is none).
		public virtual void InvalidateOptionsMenu ()
		{
			if (State < ActivityState.Created || State == ActivityState.Destroyed || _menuPosted)
				return;
			if (Looper.MainLooper == null) {
				PerformCreateOptionsMenu ();
				return;
			}
			_menuPosted = true;
			Looper.MainLooper.Post (() => {
				_menuPosted = false;
				if (State != ActivityState.Destroyed)
					PerformCreateOptionsMenu ();
			});
		}

		#endregion

		#region Host-facing lifecycle

		public virtual void PerformCreate (Bundle savedInstanceState)
		{
			OnCreate (savedInstanceState);
			State = ActivityState.Created;
			DispatchFragments (Fragment.ActivityCreated);
			_savedState = savedInstanceState;
			_postCreatePending = true;
		}

		Bundle _savedState;
		bool _postCreatePending;

		public virtual void PerformStart ()
		{
			OnStart ();
			State = ActivityState.Started;
			DispatchFragments (Fragment.Started);
			if (_postCreatePending) {
				_postCreatePending = false;
				OnPostCreate (_savedState);
			}
		}

		public virtual void PerformRestart ()
		{
			PerformStart ();
		}

		public virtual void PerformResume ()
		{
			OnResume ();
			State = ActivityState.Resumed;
			OnPostResume ();
			DispatchFragments (Fragment.Resumed);
			Window.DecorView.DispatchAttachedToWindow ();
			if (OptionsMenu == null)
				InvalidateOptionsMenu ();
		}

		public virtual void PerformPause ()
		{
			DispatchFragments (Fragment.Started);
			OnPause ();
			State = ActivityState.Paused;
		}

		public virtual void PerformStop ()
		{
			DispatchFragments (Fragment.ActivityCreated);
			OnStop ();
			State = ActivityState.Stopped;
		}

		public virtual void PerformDestroy ()
		{
			DispatchFragments (Fragment.Initializing);
			OnDestroy ();
			State = ActivityState.Destroyed;
			Window.DecorView.DispatchDetachedFromWindow ();
		}

		public virtual void PerformNewIntent (Intent intent)
		{
			OnNewIntent (intent);
		}

		public virtual void PerformActivityResult (int requestCode, Result resultCode, Intent data)
		{
			OnActivityResult (requestCode, resultCode, data);
		}

		public virtual void PerformBackPressed ()
		{
			if (!Window.CollapseActionView ())
				OnBackPressed ();
		}

		// Builds the options menu afresh; it is kept when OnCreatePanelMenu returns true.
		public virtual IMenu PerformCreateOptionsMenu ()
		{
			var menu = new Menu (this);
			OptionsMenu = OnCreatePanelMenu (0, menu) ? menu : null;
			return OptionsMenu;
		}

		// As Android's menu does, an item with a collapsible action view also expands it into the bar.
		public virtual bool PerformOptionsItemSelected (IMenuItem item)
		{
			if (!item.IsEnabled)
				return false;
			var invoked = OnMenuItemSelected (0, item);
			if (item.ActionView != null && (item.ShowAsAction & ShowAsAction.CollapseActionView) != 0)
				invoked |= Window.ExpandActionView (item.ActionView);
			return invoked;
		}

		#endregion
	}
}
