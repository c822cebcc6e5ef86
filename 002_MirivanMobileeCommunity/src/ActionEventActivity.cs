/*
 * Shows an ActionEventFragment for an ActionEventViewModel that is passed in the Intent under
 * ExtraViewModel. OnCreate reads the view model before base.OnCreate, returns early when the base
 * class asks, and otherwise installs the fragment in the single-fragment layout with an up button.
 * When the view model has a circuit design, OnCreate styles the up arrow, action bar background
 * and status bar from it. Both IViewFor properties share the _ViewModel field, which also feeds
 * the analytics screen name.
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

using ReactiveUI;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{              
    [Activity (ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        UiOptions = UiOptions.SplitActionBarWhenNarrow, Theme = "@style/AppTheme", Label="")]
    public class ActionEventActivity
        : BaseActivity
        , IViewFor<ActionEventViewModel>
        ,IActivatable
    {
        #region constants and fields
        /// <summary>
        /// Intent extra key that callers use to pass the view model; OnCreate reads it with the
        /// same key.
        /// </summary>
        public const string ExtraViewModel = "viewmodel";
        #endregion

        #region events management & overrides
        protected override void OnCreate (Android.OS.Bundle savedInstanceState)
        {
            // Read before base.OnCreate so the view model is already set while the base class
            // runs; later lines use it without a null check.
            ViewModel = Intent.GetExtra<ActionEventViewModel> (ExtraViewModel);

            base.OnCreate (savedInstanceState);
            if (ShouldReturnAfterBaseCreate ())
                return;
            SetContentView (AResource.Layout.ActivitySingleFragment);
            Android.Support.V4.App.FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction ();
            // Replace swaps out any fragment already in the container for one bound to this view
            // model.
            fragmentTransaction.Replace (AResource.Id.FragmentContainer, ActionEventFragment.NewInstance(ViewModel));
            fragmentTransaction.Commit ();
            SupportActionBar.SetDisplayHomeAsUpEnabled (true);
            // Without a circuit design, only the up button is enabled and the theme's default
            // colors stay.
            if(ViewModel.CircuitDesignVM != null)
            {
                // _ViewModel is the backing field of ViewModel, so this reads the same circuit
                // design as the lines below.
                SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha, _ViewModel.CircuitDesignVM.NavBarTextColor));
                var sabCircuitDrawable = new SupportActionBarCircuitBackgroundDrawable (ViewModel.CircuitDesignVM);
                SupportActionBar.SetBackgroundDrawable (sabCircuitDrawable);
                this.SetStatusColorWithActionBarColor(ViewModel.CircuitDesignVM.NavBarBackgroundColor.ToAndroidColor());
            }

        }



        #endregion

        #region
        protected override string GetActionBarTitle ()
        {
            return "";
        }

        #endregion
        #region implemented abstract members of BaseActivity
        public override string ScreenName()
        {
            // Analytics name taken from the view model's AnalyticsTitle.
            return ViewModel.AnalyticsTitle;
        }
        #endregion
        #region IViewFor

        ActionEventViewModel _ViewModel;

        /// <summary>
        /// Plain get and set over _ViewModel; no property change is raised.
        /// </summary>
        public ActionEventViewModel ViewModel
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
            { ViewModel = (ActionEventViewModel)value; }
        }
        #endregion
    }
}
