/*
 * Builds a row of scan buttons, one for each enabled technology among QR code, NFC and BLE. Only
 * the QR code button calls the view model; the NFC and BLE buttons show a translated hint toast.
 * The view model's custom scan service is set up in OnResume and removed in OnPause, so it is
 * active only while the fragment is in the foreground.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;
using Android.App;
using Android.Graphics.Drawables.Shapes;
namespace Mirivan.Mobile.eCommunity
{
    public class ActionTagFragment : ActionMiniGameFragment
    {
        public static ActionTagFragment NewInstance (ActionTagViewModel vm)
        {
            return new ActionTagFragment {
                ViewModel = vm
            };
        }
        public ActionTagViewModel ViewModel { get; set; }

        protected override MiniGameViewModel GetViewModel ()
        {
            return ViewModel;
        }

        protected override void ConfigureMiniGame (LinearLayout minigameLayout)
        {
            // Hidden here, after the base visibility subscription is registered; that subscription
            // sets this view's visibility again whenever ShowMiniGameAndValidateButton changes.
            _validateTextview.Visibility = ViewStates.Gone;

            // Horizontal so the enabled buttons sit side by side; with all three enabled, each
            // takes a third of the width.
            minigameLayout.Orientation = global::Android.Widget.Orientation.Horizontal;
            if (ViewModel.QRCodeEnabled) {
                var qrcodeView = GetViewForTechnology (ViewModel.QRCodeIcon);
                minigameLayout.AddView (qrcodeView);
                qrcodeView.Click += qrcodeView_Click;
            }
            if (ViewModel.NFCEnabled) {
                var nfcView = GetViewForTechnology (ViewModel.NFCIcon);
                minigameLayout.AddView (nfcView);
                nfcView.Click += nfcView_Click;
            }
            if (ViewModel.BLEEnabled) {
                var bleView = GetViewForTechnology (ViewModel.BLEIcon);
                minigameLayout.AddView (bleView);
                bleView.Click += bleView_Click;
            }
        }

        void bleView_Click (object sender, EventArgs e)
        {
            Toast.MakeText (Activity, "scan_ble".Translate(), ToastLength.Short).Show ();
        }

        void nfcView_Click (object sender, EventArgs e)
        {
            Toast.MakeText (Activity, "scan_nfc".Translate(), ToastLength.Short).Show ();
        }

        void qrcodeView_Click (object sender, EventArgs e)
        {
            ViewModel.QRCodeButtonClicked ();
        }

        View GetViewForTechnology (CVImage image)
        {
            // The tile is 64 dip tall and the icon is 48 dip square; at a density of 2.0 these are
            // 128 px and 96 px.
            var activityHeight = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 64, Resources.DisplayMetrics);
            var itemHeight = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 48, Resources.DisplayMetrics);
            var defaultplacementHeight = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 12, Resources.DisplayMetrics);

            // Zero width with weight 1 splits the row equally among the tiles.
            var mainFrame = new FrameLayout (Activity) {
                LayoutParameters = new LinearLayout.LayoutParams(0, activityHeight) {
                    Weight = 1
                }
            };
            var insideFrameLayout = new FrameLayout (Activity) {
                LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent){
                    Gravity = GravityFlags.Center
                }
            };
            var imageview = new ImageView (Activity) {
                LayoutParameters = new FrameLayout.LayoutParams(itemHeight, itemHeight){
                    Gravity = GravityFlags.Center
                }
            };
            insideFrameLayout.AddView (imageview);
            mainFrame.AddView (insideFrameLayout);
            // Clickable, with a background that SelectorDrawableFromColors builds from white and
            // gray to give press feedback.
            mainFrame.Clickable = true;
            mainFrame.Background = Color.White.SelectorDrawableFromColors (Color.Gray);

            ImageViewTool.SetImageCVImage (image, imageview);
            return mainFrame;
        }

        public override void OnResume ()
        {
            base.OnResume ();
            // Paired with RemoveCustomScanService in OnPause, so the scan service exists only
            // between resume and pause.
            ViewModel.SetupCustomScanService ();
        }

        public override void OnPause ()
        {
            base.OnPause ();
            ViewModel.RemoveCustomScanService ();
        }
    }
}
