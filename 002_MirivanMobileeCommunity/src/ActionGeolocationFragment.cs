/*
 * Adds a live text readout of the view model's formatted GPS precision to the shared mini-game
 * screen. The base fragment calls ConfigureMiniGame once while it builds its view, and the
 * subscription made here is handed to RegisterDisposable.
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
    public class ActionGeolocationFragment : ActionMiniGameFragment
    {
        public static ActionGeolocationFragment NewInstance (ActionGeolocationViewModel vm)
        {
            return new ActionGeolocationFragment {
                ViewModel = vm
            };
        }
        public ActionGeolocationViewModel ViewModel { get; set; }

        protected override MiniGameViewModel GetViewModel ()
        {
            return ViewModel;
        }

        protected override void ConfigureMiniGame (LinearLayout minigameLayout)
        {
            var textview = new AppTextView (Activity);

            var lptw = new LinearLayout.LayoutParams (LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent); 
            // 12 dip converted to pixels for the current screen density and used as both the top
            // and bottom margin; at a density of 2.0 this is 24 px.
            var placementHeight = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 12, Resources.DisplayMetrics);
            lptw.SetMargins (0, placementHeight, 0, placementHeight);
            minigameLayout.AddView (textview);
            textview.LayoutParameters = lptw;
            textview.Gravity = GravityFlags.Center;
            textview.SetTextSize (ComplexUnitType.Dip, 22);
            // Each new FormattedGPSPrecision value is moved onto the UI thread by the dispatcher
            // before it is written to the text view.
            RegisterDisposable (ViewModel
                .WhenAnyValue (vm => vm.FormattedGPSPrecision)
                .Subscribe (precision => {
                CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
                    textview.Text = precision;
                });
            }));
        }
    }
}
