/*
 * Plays an action's video on an information action screen and sizes the black video container to
 * the screen orientation. The container is 300 dip tall in portrait with the title shown. In
 * landscape it takes the display height minus twice the status bar height, and the title is
 * hidden. OnConfigurationChanged reapplies this sizing on rotation. The view model is saved to and
 * restored from the instance state under the bundleviewmodel key.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;
using Android.Net;
using static Android.Widget.ImageView;
using Android.Util;

namespace Mirivan.Mobile.eCommunity
{
    using System;
    using System.Reactive.Joins;
    using System.IO;
    using System.Runtime.CompilerServices;

    using ReactiveUI;

    using System.Reactive.Linq;
    using System.Reactive;

    using Mirivan.Mobile.Toolkit;
    using Android.Views.Animations;
    using Android.Graphics.Drawables;
    using Android.Runtime;

    using Android.Support.V7.Widget;
    public class ActionVideoFragment : ActionInformationFragment, IViewFor<ActionVideoViewModel>
    {
        VideoView _videoView;
        RelativeLayout _videoContainer;
        MediaController _mediaController;
        ActionVideoViewModel _ViewModel;

        public static ActionVideoFragment NewInstance (ActionVideoViewModel viewmodel)
        {
            return new ActionVideoFragment
            {
                ViewModel = viewmodel
            };
        }
        public override void OnCreate (Bundle savedInstanceState)
        {
            // On re-creation the view model is restored before base.OnCreate, so GetContentView,
            // which reads VideoUri, finds it set.
            if (savedInstanceState != null) {
                ViewModel = savedInstanceState.GetExtra<ActionVideoViewModel> ("bundleviewmodel");
            }
            base.OnCreate (savedInstanceState);
        }

        protected override Android.Views.View GetContentView ()
        {
            RelativeLayout relativeLayout = null;
            _mediaController = new MediaController (Activity);
            _videoView = new VideoView (Activity);
            relativeLayout = new RelativeLayout (Activity);
            // Kept so OnConfigurationChanged can resize it later.
            _videoContainer = relativeLayout;

            // Also shows or hides the title as a side effect.
            var height = ApplyOrientation (Resources.Configuration.Orientation);


            LinearLayout.LayoutParams llp = new LinearLayout.LayoutParams (LinearLayout.LayoutParams.MatchParent, height);
            llp.Gravity = GravityFlags.Center;

            relativeLayout.LayoutParameters = llp;

            relativeLayout.SetBackgroundColor (Color.Black);

            // Wrap-content width, full height and centering keep the video in the middle, with the
            // black background filling the sides.
            RelativeLayout.LayoutParams rlp = new RelativeLayout.LayoutParams (RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.MatchParent);
            rlp.AddRule(LayoutRules.CenterInParent);
            _videoView.LayoutParameters = rlp;

            relativeLayout.AddView (_videoView);

            _videoView.SetMediaController (_mediaController);
            _mediaController.Show ();
            _mediaController.SetAnchorView(_videoView);

            var remoteUrl = ViewModel.VideoUri.ToString ();
            var localUrl = CVCache.SharedCache.CachePathForUrl (remoteUrl);
            if (System.IO.File.Exists (localUrl)) {
                _videoView.SetVideoURI(Android.Net.Uri.Parse("file://"+ localUrl));
            } else {
                _videoView.SetVideoURI(Android.Net.Uri.Parse(remoteUrl));
            }
            _videoView.Start ();
            return relativeLayout;
        }

        /// <summary>
        /// Returns the container height in pixels and sets the title's visibility. Portrait gives
        /// 300 dip, for example 900 px at a density of 3.0. Landscape gives the display height
        /// minus two status bar heights, for example 1080 - 2 × 72 = 936 px. Any other orientation
        /// returns 0.
        /// </summary>
        int ApplyOrientation (Android.Content.Res.Orientation orientation)
        {
            var height = 0;
            switch (orientation) {
                case Android.Content.Res.Orientation.Portrait:
                    height = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 300, Activity.Resources.DisplayMetrics);
                    _titleTextview.Visibility = ViewStates.Visible;
                    break;
                case Android.Content.Res.Orientation.Landscape:
                    _titleTextview.Visibility = ViewStates.Gone;
                    var size = new Android.Graphics.Point();
                    Activity.WindowManager.DefaultDisplay.GetSize(size);
                    height = size.Y - GetStatusBarHeight() * 2;
                    break;
                default:
                    break;
            }
            return height;
        }

        public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged (newConfig);
            // There is nothing to resize if the view has not been built yet.
            if (_videoContainer == null) {
                return;
            }
            // Changing the existing layout parameters takes effect only after RequestLayout.
            _videoContainer.LayoutParameters.Height = ApplyOrientation (newConfig.Orientation);
            _videoContainer.RequestLayout ();
        }

        int GetStatusBarHeight()
        {
            int result = 0;
            // Looks up the platform's status_bar_height dimension; an identifier of 0 means it was
            // not found, and the height is then 0.
            int resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");

            if (resourceId > 0) {
                result = Resources.GetDimensionPixelSize(resourceId);
            }
            return result;
        }

        public override ActionViewModel GetViewModel ()
        {
            return ViewModel;
        }

        public override void OnSaveInstanceState (Bundle outState)
        {
            base.OnSaveInstanceState (outState);
            // Stored under the same key that OnCreate reads back.
            outState.PutExtra ("bundleviewmodel", ViewModel);
        }

        public ActionVideoViewModel ViewModel {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }

        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (ActionVideoViewModel)value; }
        }
    }
}
