/*
 * Hosts a PreferencesFragment on a white background and passes it the Intent's boolean
 * EXTRA_KILL_ON_CHANGE flag, which defaults to false. The fragment goes through the platform
 * FragmentManager rather than the support one. The action bar title is the translated "settings"
 * key.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;

using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using Android.Content.PM;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{       
    [Activity(Theme = "@style/AppTheme"
        ,ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PreferencesActivity: BaseActivity
    {
        /// <summary>
        /// Boolean extra; callers set it to true to pass that flag on to PreferencesFragment.
        /// </summary>
        public const string EXTRA_KILL_ON_CHANGE = "kill";
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(AResource.Layout.ActivitySingleFragment);
            if (ShouldReturnAfterBaseCreate ())
                return;

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            var fragment = PreferencesFragment.NewInstance (Intent.GetBooleanExtra(EXTRA_KILL_ON_CHANGE, false));
            FragmentManager.BeginTransaction()
                .Replace (AResource.Id.FragmentContainer, fragment)
                .Commit ();

            // Any exception while finding the content view or setting its color is caught and
            // ignored, which leaves the theme's background.
            try
            {
                Window.DecorView.FindViewById(Android.Resource.Id.Content).SetBackgroundColor(Color.White);
            } catch(Exception)
            {
            }
        }


        protected override string GetActionBarTitle ()
        {
            return "settings".Translate();
        }

    }
}
