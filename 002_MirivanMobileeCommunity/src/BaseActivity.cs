/*
 * Gives the app's activities a shared lifecycle. On create and on resume it first checks whether
 * the app must restart at the splash screen. If so, it stops early and records that, so subclasses
 * can return through ShouldReturnAfterBaseCreate. Otherwise it points app-wide singletons at the
 * current activity, sets the orientation and window background, and styles the action bar from the
 * design view model. The static Customize hooks let the host app change these steps without
 * subclassing, and subscriptions registered during the activity's life are disposed together in
 * OnDestroy.
 */
namespace Mirivan.Mobile.eCommunity
{
	using System;
	using System.Reactive.Linq;
	using Android.App;
	using Android.OS;
	using ReactiveUI;
	using System.Linq;
	using Android.Support.V7.App;
	using System.Reactive.Disposables;
	using Android.Content;
	using Mirivan.Mobile.Toolkit;
	using Android.Text;
	using Android.Graphics.Drawables;
	using Android.Graphics;
	using Android.Runtime;
	using Android.Content.PM;
	using Android.Views;
	using Java.Lang;
	using StringBuilder = Java.Lang.StringBuilder;

	public class BaseActivity : AppCompatActivity
	{
		#region Customize

		/// <summary>
		/// Static hooks shared by every BaseActivity; a null hook leaves the default behaviour.
		/// ConfigureBackground returning true suppresses the built-in window colouring.
		/// </summary>
		public static class Customize
		{
			public static Action<BaseActivity, Android.Support.V7.App.ActionBar> ConfigureActionBar;
			public static Func<BaseActivity, bool> ConfigureBackground;
			public static Action<BaseActivity> OnBackPressed;
			public static Action<BaseActivity> BeforeOnCreate;
			public static Action<BaseActivity> AfterOnCreate;
			public static Action<Activity, IMenu> AfterOnCreateMenu;
			public static Action<BaseActivity, IMenuItem> AfterOnOptionsItemSelected;
			public static Func<BaseActivity, ScreenOrientation> GetScreenOrientation;
			public static Func<Android.Graphics.Typeface> ActionBarTypeface = () => AResource.Fonts.DefaultFont;
		}

		#endregion

		/// <summary>
		/// Collects subscriptions added through RegisterDisposable. It is created in OnCreate or
		/// lazily, and TearDownBindings disposes it and resets it to null.
		/// </summary>
		CompositeDisposable _subscribers;
		protected IDesignViewModel _designViewModel;
		/// <summary>
		/// Subclasses can set these to false before base.OnCreate to skip Initialize's singleton
		/// wiring or just the error-dialog handler.
		/// </summary>
		protected bool _initialize = true;
		protected bool _registerUserErrorsHandler = true;
		/// <summary>
		/// False when OnCreate redirected to the splash screen; subclasses read it through
		/// ShouldReturnAfterBaseCreate.
		/// </summary>
		bool _shouldContinueAfterBaseCreate = true;

		public BaseActivity ()
		{
		}

		/// <summary>
		/// Override by subclasses to return the string that will be displayed in the action bar
		/// </summary>
		/// <returns>The action bar title.</returns>
		protected virtual string GetActionBarTitle ()
		{
			return GetString (Resource.String.ApplicationName);
		}

		protected virtual Color GetWindowColor ()
		{
			return _designViewModel.AppBackgroundColor.ToAndroidColor ();
		}

		protected virtual bool ShouldChangeWindowColor ()
		{
			return true;
		}

		protected void  SetWindowColor (Color color)
		{
			// Any failure finding or colouring the content view is swallowed, so colouring cannot
			// stop activity creation.
			try {
				Window.DecorView.FindViewById (Android.Resource.Id.Content).SetBackgroundColor (color);
			} catch (System.Exception) {
			}
		}

		protected bool ShouldReturnAfterBaseCreate ()
		{
			return !_shouldContinueAfterBaseCreate;
		}

		/// <summary>
		/// Each flag is cleared before navigating, so the next activity does not redirect again.
		/// Low memory always redirects, while waking from background redirects only when app
		/// settings allow it. Either redirect clears the image loader's memory cache.
		/// </summary>
		protected virtual bool CheckNeedToGoToSplashscreen ()
		{
			var goToSplasscreen = false;

			// go to splash screen if app low memory
			if (CVUserPreferences.Instance.AppHasLowMemory ()) {
				CVUserPreferences.Instance.SetAppHasLowMemory (false);
				CVAndroidApp.NavigateToSplashscreen (this);
				goToSplasscreen = true;
			}

			// go to splash screen if app awake from background
			if (CVUserPreferences.Instance.AppAwakeFromBackground ()) {
				CVUserPreferences.Instance.SetAppInBackground (false);
				if (CVAppSettings.ShouldNavigateToSplashScreen ()) {
					CVAndroidApp.NavigateToSplashscreen (this);
					goToSplasscreen = true;
				}
			}

			if (goToSplasscreen) {
				Com.Nostra13.Universalimageloader.Core.ImageLoader.Instance.ClearMemoryCache ();
			}

			return goToSplasscreen;
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			// Android still requires base.OnCreate on this path; the rest of the setup is skipped.
			if (CheckNeedToGoToSplashscreen ()) {
				base.OnCreate (savedInstanceState);
				_shouldContinueAfterBaseCreate = false;
				return;
			}
			_shouldContinueAfterBaseCreate = true;

			_subscribers = new CompositeDisposable ();

			Initialize ();

			RequestedOrientation = GetRequestedOrientation ();

			if (Customize.BeforeOnCreate != null)
				Customize.BeforeOnCreate (this);

			// Window features must be requested before content is added, so this stays ahead of
			// base.OnCreate and any subclass SetContentView.
			RequestWindowFeature (Android.Views.WindowFeatures.IndeterminateProgress);

			base.OnCreate (savedInstanceState);

			// GetWindowColor and the action bar colour getters read this, so they only work after
			// this point.
			_designViewModel = DI.GetService<IDesignViewModel> ();

			// The built-in colour applies only when no hook handled it, the design has a
			// background colour and the subclass allows the change.
			if (Customize.ConfigureBackground == null || !Customize.ConfigureBackground (this)) {
				if (_designViewModel.AppBackgroundColor != null && ShouldChangeWindowColor ()) {
					SetWindowColor (GetWindowColor ());
				}
			}

			if (SupportActionBar != null) {
				try {
					SupportActionBar.Title = GetActionBarTitle ();
				} catch (System.Exception) {
				}

				// Re-wraps the title with the configured typeface and text colour and tints the
				// back arrow to match; any failure leaves the plain title.
				try {
					SpannableString spanString = new SpannableString (SupportActionBar.Title);
					CustomTypefaceSpan typefaceSpan = new CustomTypefaceSpan ("CustomFont", Customize.ActionBarTypeface (),
						                                  GetActionBarTextColor ());
					spanString.SetSpan (typefaceSpan, 0, SupportActionBar.Title.Length, 0);
					SupportActionBar.TitleFormatted = spanString;
					SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create (Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha, GetActionBarTextColor ()));
				} catch (System.Exception) {
				}

				if (GetActionBarBackgroundColor () != null) {
					SupportActionBar.SetBackgroundDrawable (new ColorDrawable (GetActionBarBackgroundColor ().ToAndroidColor ()));

					// Status bar colouring needs API 21 or later; it uses a darkened action bar
					// colour.
					if ((int)Build.VERSION.SdkInt >= 21) {
						try {
							Window.SetStatusBarColor (GetActionBarBackgroundColor ().Darken ().ToAndroidColor ());
						} catch (System.Exception) {
						}
					}
				}
			}

			// These hooks run last so they can override anything above; ConfigureActionBar
			// receives the action bar even when it is null.
			if (Customize.ConfigureActionBar != null)
				Customize.ConfigureActionBar (this, SupportActionBar);

			if (Customize.AfterOnCreate != null)
				Customize.AfterOnCreate (this);
		}

		protected virtual CVColor GetActionBarBackgroundColor ()
		{
			return _designViewModel.NavigationBarBackgroundColor;
		}

		protected virtual CVColor GetActionBarTextColor ()
		{
			return _designViewModel.NavigationBarTextColor;
		}


		/// <summary>
		/// Return the necessary orientation for the activity. Return -1 
		/// to use the default orientation.
		/// </summary>
		protected virtual ScreenOrientation GetRequestedOrientation ()
		{
			// Precedence: the Customize hook, then tablets left unrestricted, otherwise portrait.
			if (Customize.GetScreenOrientation != null)
				return Customize.GetScreenOrientation (this);

			if (Mirivan.Mobile.Toolkit.Device.IsPad ())
				return ScreenOrientation.Unspecified;
			
			return ScreenOrientation.Portrait;
		}


		protected override void OnResume ()
		{
			// Initialize runs on every resume so the shared singletons point back at this activity
			// after another activity has set them; base.OnResume runs in both branches.
			Initialize ();

			if (CheckNeedToGoToSplashscreen ()) {
				base.OnResume ();
				return;
			}

			base.OnResume ();
			// A screen view is sent only when the subclass returns a non-null ScreenName.
			var screenViewed = ScreenName ();
			if (screenViewed != null) {
				DI.GetService<IAnalyticsClient> ().SendScreenViewed (screenViewed);
			}
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			if (Customize.AfterOnCreateMenu != null)
				Customize.AfterOnCreateMenu (this, menu);

			return base.OnCreateOptionsMenu (menu);
		}

		public virtual string ScreenName ()
		{
			// Return null if you dont want to track this screen
			return null;
		}

		public void RegisterDisposable (IDisposable disposable)
		{
			// Lazy creation keeps disposables registered before OnCreate, or after a teardown,
			// from being dropped.
			if (_subscribers == null)
				_subscribers = new CompositeDisposable ();
			
			if (_subscribers != null)
				_subscribers.Add (disposable);
			else
				CVLog.Warning ("You can not register a disposable at this moment");
		}

		protected override void OnPause ()
		{
			base.OnPause ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();

			// Disposing all registered subscriptions at once releases the view-model bindings with
			// the activity.
			TearDownBindings ();
		}

		protected void TearDownBindings ()
		{
			if (_subscribers != null) {
				_subscribers.Dispose ();
				_subscribers = null;
			}
		}

		protected DeviceContext GetDeviceContext ()
		{
			return new DeviceContext () {
				Activity = this
			};
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			// The home button acts as back: the OnBackPressed hook if set, else Finish. It is
			// consumed here, so AfterOnOptionsItemSelected never sees it.
			case Android.Resource.Id.Home:
				if (Customize.OnBackPressed != null)
					Customize.OnBackPressed (this);
				else
					Finish ();
				return true;
			}
			
			if (Customize.AfterOnOptionsItemSelected != null)
				Customize.AfterOnOptionsItemSelected (this, item);

			return base.OnOptionsItemSelected (item);
		}

		protected virtual void Initialize ()
		{
			// Points the router, UI dispatcher, preferences, shared context and push service at
			// this activity. The error-dialog registration is disposed along with the other
			// subscriptions.
			if (_initialize) {
				if (_registerUserErrorsHandler) {
					RegisterDisposable (CVUserErrorAlertDialog.RegisterHandler (this));
				}

				Router router;
				if ((router = DI.GetService<Router> ()) != null) {
					router.Activity = this;
				}

				CVUIThreadDispatcher.SharedDispatcher.Activity = this;
				CVUserPreferences.Instance.Context = this;
				AndroidContext.SharedContext = this;
				var pushManager = DI.GetService<GcmService> ();
				if (pushManager != null)
					pushManager.Activity = this;
			}
		}
	}
}
