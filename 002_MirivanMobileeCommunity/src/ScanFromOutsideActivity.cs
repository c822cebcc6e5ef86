/*
 * Receives http links on the tour server host, opened from a browser or QR scanner or read from an
 * NFC tag, and passes the URL to the scan service. If the Router has no current activity, this
 * activity registers itself as the app's current activity and stays open; otherwise it has the
 * current activity start another instance of this class and finish it by request code, then still
 * hands over the URL and finishes itself. The intent action sets the technology: a view intent
 * counts as a QR code, anything else as NFC. A second resume of a kept instance finishes it.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using Android.Support.V4.App;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    [Activity(
        Theme = "@style/AppTheme",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView }, DataScheme = "http", DataHost = "@string/tour_server_host", Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable })]
    [IntentFilter(new[] { "android.nfc.action.NDEF_DISCOVERED" }, DataScheme = "http", DataHost = "@string/tour_server_host", Categories = new[] { Android.Content.Intent.CategoryDefault })]
    public class ScanFromOutsideActivity : BaseActivity
    {
        // Set on the first resume; any later resume finishes the activity.
        bool _alreadyResumed;

        protected override void OnCreate(Bundle bundle)
        {
            _initialize = false; // We don't want the initialize of the activity to be called

            base.OnCreate(bundle);

            if (ShouldReturnAfterBaseCreate()) {
                return;
            }

            // Stays true unless this activity becomes the router's activity, in which case it is
            // kept open.
            var isActivityFinished = true;

            // If an Activity is already visible, we start it instead of this one
            var router = DI.GetService<Router>();
            if (router != null)
            {
                if (router.Activity == null)
                {
                    // With no current activity, this one is installed in each place that keeps the
                    // app's current activity or context.
                    router.Activity = this;
                    CVUIThreadDispatcher.SharedDispatcher.Activity = this;
                    CVUserPreferences.Instance.Context = this;
                    AndroidContext.SharedContext = this;

                    var gcmService = DI.GetService<GcmService>();
                    if (gcmService != null) {
                        gcmService.Activity = this;
                    }

                    RegisterDisposable(CVUserErrorAlertDialog.RegisterHandler(this));

                    isActivityFinished = false;
                }
                else
                {
                    var currentActivity = router.Activity;
                    var intentToStartNewActivity = new Intent(currentActivity, typeof(ScanFromOutsideActivity));
                    // Started and finished with the same request code from the current activity.
                    currentActivity.StartActivityForResult(intentToStartNewActivity, (int)Router.IntentRequestCode.NewActivity);
                    currentActivity.FinishActivity((int)Router.IntentRequestCode.NewActivity);
                }
            }

            // We get info about the triggered Action and we give to the service the scanned url
            if (Intent.Data != null)
            {
                try {
                    // A view intent means the link came as a QR code or browser link; any other
                    // action, here an NDEF discovery, means NFC.
                    var technologyType = (Intent.Action == Intent.ActionView) ? TechnologyType.QRCode : TechnologyType.NFC;

                    var scannedUrl = Intent.Data.ToString();

                    var scanService = DI.GetService<IScanService>();
                    if (scanService != null) {
                        scanService.ScanUrl(scannedUrl, technologyType);
                    } else {
                        CVLog.Warning("No scan marker for NFC in DI");
                    }
                } catch (Exception e) {
                    // Failures are logged, not thrown, so the finish step below still runs.
                    CVLog.Critical(e.Message + ";" + e.StackTrace);
                }
            }

            if (isActivityFinished)
            {
                // If the Activity has been started, we finish this temporary Activity
                Finish();
            }
        }

        protected override String GetActionBarTitle()
        {
            // Empty title for this link-handling screen.
            return "";
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (_alreadyResumed) {
                Finish();
            }

            _alreadyResumed = true;
        }
    }
}
