/*
 * Plays an action's sound on an information action screen, using a VideoView for playback and a
 * thumbnail image as the visible content. GetContentView builds the layout and prefers a cached
 * local file over the remote URI. It starts playback at once and loads the thumbnail with
 * Universal Image Loader options. Tapping the thumbnail brings the playback controls back.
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
    public class ActionSoundFragment : ActionInformationFragment, IViewFor<ActionSoundViewModel>
    {
        ImageView _thumbnailImageview;
        VideoView _videoView;
        MediaController _mediaController;
        ActionSoundViewModel _ViewModel;

        public static ActionSoundFragment NewInstance (ActionSoundViewModel viewmodel)
        {
            return new ActionSoundFragment {
                ViewModel = viewmodel
            };
        }

        protected override  Android.Views.View GetContentView ()
        {
            // -1 and -2 are Android's MATCH_PARENT and WRAP_CONTENT.
            global::Android.Widget.RelativeLayout layout = new RelativeLayout (Activity) { LayoutParameters = new LinearLayout.LayoutParams (-1, -2), };
            _mediaController = new MediaController (Activity);
            _videoView = new VideoView (Activity);
            // The playback view is one dip high, so the 210 dip thumbnail beneath it in the
            // RelativeLayout fills almost all of the visible area.
            var videoViewHeight = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 1, Activity.Resources.DisplayMetrics);
            _videoView.LayoutParameters = new RelativeLayout.LayoutParams (Android.Widget.RelativeLayout.LayoutParams.MatchParent, videoViewHeight);

            _thumbnailImageview = new ImageView (Activity);
            _thumbnailImageview.SetScaleType (ScaleType.CenterCrop);
            
            var thumbnailHeight = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 210, Activity.Resources.DisplayMetrics);
            RelativeLayout.LayoutParams thumbnail = new RelativeLayout.LayoutParams (Android.Widget.LinearLayout.LayoutParams.MatchParent, thumbnailHeight);
            _thumbnailImageview.LayoutParameters = thumbnail;

            _thumbnailImageview.SetAdjustViewBounds (true);

            _videoView.SetMediaController (_mediaController);
            // A timeout of 0 keeps the controller shown until it is hidden explicitly.
            _mediaController.Show (0);
            _mediaController.SetAnchorView(_videoView);

            var remoteUrl = ViewModel.SoundUri.ToString ();
            var localUrl = CVCache.SharedCache.CachePathForUrl (remoteUrl);
            if (System.IO.File.Exists (localUrl)) {
                _videoView.SetVideoURI(Android.Net.Uri.Parse("file://"+ localUrl));
            } else {
                _videoView.SetVideoURI(Android.Net.Uri.Parse(remoteUrl));
            }

            _videoView.Start ();
            _thumbnailImageview.Click += _thumbnailImageview_Click;

            // Shows the placeholder for an empty URI or a failed load. Images are cached in memory
            // and on disk, EXIF orientation is honored, and RGB_565 uses 2 bytes per pixel instead
            // of 4.
            DisplayImageOptions options = new DisplayImageOptions.Builder ()
                 .ShowImageForEmptyUri (AResource.Drawable.Placeholder)
                 .ShowImageOnFail (AResource.Drawable.Placeholder)
                 .CacheOnDisc (true).CacheInMemory (true)
                .ConsiderExifParams (true)
                 .BitmapConfig (Bitmap.Config.Rgb565)
                 .Build ();

            ImageViewTool.SetImageCVImage( ViewModel.Picture, _thumbnailImageview, options);

            // Added before the video view, so the video view is drawn on top of it.
            layout.AddView (_thumbnailImageview);
            layout.AddView (_videoView);

            return layout;
        }

        void _thumbnailImageview_Click (object sender, EventArgs e)
        {
            // Shows the controls again with the default timeout.
            _mediaController.Show ();
        }

        public override ActionViewModel GetViewModel ()
        {
            return ViewModel;
        }

        public override void OnDestroyView ()
        {
            base.OnDestroyView ();
            _thumbnailImageview.Click -= _thumbnailImageview_Click;
        }

        public ActionSoundViewModel ViewModel {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }

        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (ActionSoundViewModel)value; }
        }
    }
}
