/*
 * Hosts a WebFragment built from intent extras: HTML with a base URL, or a URL, plus whether to
 * show a menu. The URL is read before base creation and also serves as the action bar title. One
 * extra allows free rotation; without it the base orientation applies.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// A simple Activity which displays a WebFragment
    /// </summary>
    [Activity (UiOptions = UiOptions.SplitActionBarWhenNarrow,
               Theme = "@style/AppTheme")]
    public class WebActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra keys; a missing string reads as null and a missing boolean as false.
        /// </summary>
        public const string ExtraHtml = "html";
        public const string ExtraBaseUrl = "baseUrl";
        public const string ExtraUrl = "url";
        public const string ExtraShowMenu = "showMenu";
        public const string ExtraCanRotate = "canRotate";

        private string _url;

        protected override void OnCreate (Bundle savedInstanceState)
        {
            // Read before base.OnCreate, which takes the action bar title from it.
            _url = Intent.GetStringExtra (ExtraUrl);
            base.OnCreate (savedInstanceState);

            //If we're restoring instance state, the fragment will already be restored, we don't need to set up
            if (ShouldReturnAfterBaseCreate ()) {
                return;
            }

            // Uses the shared single-fragment layout; only a fresh start reaches here, so only one
            // WebFragment is added.
            SetContentView (AResource.Layout.ActivitySingleFragment);

            SupportActionBar.SetDisplayHomeAsUpEnabled (true);

            string html = Intent.GetStringExtra (ExtraHtml);
            string baseUrl = Intent.GetStringExtra (ExtraBaseUrl);
            bool showMenu = Intent.GetBooleanExtra (ExtraShowMenu, false);

            WebFragment wf = WebFragment.NewInstance (html, baseUrl, _url, showMenu);
            var transaction = this.SupportFragmentManager.BeginTransaction ();
            transaction.Add (AResource.Id.FragmentContainer, wf);
            transaction.Commit ();
        }

        protected override ScreenOrientation GetRequestedOrientation()
        {
            if (Intent.GetBooleanExtra(ExtraCanRotate, false)) {
                // Unspecified lets the system rotate with the device.
                return Android.Content.PM.ScreenOrientation.Unspecified;
            }

            return base.GetRequestedOrientation();
        }

        protected override String GetActionBarTitle()
        {
            // A missing or empty URL gives an empty title rather than null.
            if (String.IsNullOrEmpty(_url)) {
                return "";
            }

            return _url;
        }
    }
}
