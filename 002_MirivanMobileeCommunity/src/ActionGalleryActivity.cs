/*
 * Shows an ActionGalleryFragment for an ActionGalleryViewModel that arrives in the Intent under
 * ExtraViewModel. OnCreate stores the view model, runs base.OnCreate and stops if the base class
 * asks; otherwise it installs the fragment in the single-fragment layout and enables the up
 * button. When the view model has a circuit design, the up arrow, status bar and action bar
 * background take their colors from it. The typed and untyped view model properties share one
 * field, and ScreenName reads the analytics title from it.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Support.V7.App;
using Android.Support.V4.App;
using Android.Support.V4.View;

using ReactiveUI;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{                           
    [Activity (ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        UiOptions = UiOptions.SplitActionBarWhenNarrow, Theme = "@style/AppTheme", Label="")]
    public class ActionGalleryActivity 
        : BaseActivity
        , IViewFor<ActionGalleryViewModel>,
        IActivatable
    {
        #region constants and fields
        /// <summary>
        /// Key for the view model extra; callers and OnCreate use the same constant.
        /// </summary>
        public const string ExtraViewModel = "viewmodel";
        #endregion

        #region events management & overrides
        protected override void OnCreate (Android.OS.Bundle savedInstanceState)
        {
            // Set before base.OnCreate; later lines dereference it without a null check, so the
            // extra is expected to be present.
            ViewModel = Intent.GetExtra<ActionGalleryViewModel> (ExtraViewModel);

            base.OnCreate (savedInstanceState);
            // On an early return, no content view, fragment or action bar styling is applied.
            if (ShouldReturnAfterBaseCreate ())
                return;
            SetContentView (AResource.Layout.ActivitySingleFragment);
            Android.Support.V4.App.FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction ();
            // Replace puts a fresh fragment for this view model in place of whatever the container
            // held.
            fragmentTransaction.Replace (AResource.Id.FragmentContainer, ActionGalleryFragment.NewInstance(ViewModel));
            fragmentTransaction.Commit ();
            SupportActionBar.SetDisplayHomeAsUpEnabled (true);
            // Styling depends on the circuit design; when it is null, the theme's action bar is
            // left as is.
            if(ViewModel.CircuitDesignVM != null)
            {
                // Uses the backing field directly, which holds the same object as ViewModel.
                SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha, _ViewModel.CircuitDesignVM.NavBarTextColor));
                this.SetStatusColorWithActionBarColor(ViewModel.CircuitDesignVM.NavBarBackgroundColor.ToAndroidColor());
                var sabCircuitDrawable = new SupportActionBarCircuitBackgroundDrawable (ViewModel.CircuitDesignVM);
                SupportActionBar.SetBackgroundDrawable (sabCircuitDrawable);
            }

        }
        #endregion

        #region ovverides
        protected override string GetActionBarTitle ()
        {
            return "";
        }
        #endregion
        #region IViewFor

        ActionGalleryViewModel _ViewModel;

        /// <summary>
        /// Plain get and set over _ViewModel, with no change notification.
        /// </summary>
        public ActionGalleryViewModel ViewModel
        {
            get
            { return _ViewModel; }
            set
            { _ViewModel = value; }
        }

        /// <summary>
        /// Untyped access for ReactiveUI; a value of another type throws InvalidCastException at
        /// the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get
            { return ViewModel; }
            set
            { ViewModel = (ActionGalleryViewModel)value; }
        }
        #endregion
        #region implemented abstract members of BaseActivity
        public override string ScreenName()
        {
            // Analytics name comes from the view model, so ViewModel has to be set before this is
            // called.
            return ViewModel.AnalyticsTitle;
        }
        #endregion
    }
}
