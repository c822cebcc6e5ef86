/*
 * Shows one action as a coloured title and an icon. A subscription keeps the icon in step with the
 * view model until the next bind or recycle. Static hooks in Customize let the app restyle the
 * title and hide the icon on every holder.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using ReactiveUI;
using System.Reactive.Linq;
using System.Linq.Expressions;
using Mirivan.Mobile.Toolkit;
using Android.Widget;
using Android.Graphics;

namespace Mirivan.Mobile.eCommunity
{
    public class ActionViewHolder: RecyclerView.ViewHolder
    {
        /// <summary>
        /// Static, so one setting applies to every holder at each later bind.
        /// </summary>
        public static class Customize
        {
            public static Action<TextView> ConfigureTextView;
            public static Func<bool> ConfigureShouldDisplayImage;
        }

        TextView _textview;
        ImageView _imageview;
        LinearLayout _bakcgroundLayout;
        IDisposable _sub;

        public ActionViewHolder (View view): base (view)
        {
            this._textview = view.FindViewById<TextView> (Resource.Id.textview);
            this._imageview = view.FindViewById<ImageView> (Resource.Id.imageview);
            this._bakcgroundLayout = view.FindViewById<LinearLayout> (Resource.Id.background_layout);
        }

        public void ConfigureWithViewModel(ActionViewModel vm)
        {
            // Drops the subscription to the previous view model first, so a recycled holder is not
            // redrawn with the icon of the action it showed before.
            TearDownBindings ();
            _textview.SetTextColor (vm.TitleTextColor.ToAndroidColor());
            _textview.Text = vm.Title;
            // Each Icon emission is passed through the shared dispatcher, so the image view is
            // only touched on the UI thread.
            _sub = vm.WhenAnyValue (v => v.Icon).Subscribe (icon => {
                CVUIThreadDispatcher.SharedDispatcher
                    .Invoke(() => {
                        ImageViewTool.SetImageCVImage(vm.Icon, _imageview, null);
                    });
            });
            _bakcgroundLayout.SetBackgroundColor(Color.White);

            if (Customize.ConfigureTextView != null) {
                _textview.Tag = null;
                Customize.ConfigureTextView (_textview);
            }

            if (Customize.ConfigureShouldDisplayImage != null && !Customize.ConfigureShouldDisplayImage()) 
            {
                _imageview.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Does nothing when no subscription is held, so it can run on every bind and every
        /// recycle.
        /// </summary>
        public void TearDownBindings ()
        {
            if (_sub != null) {
                _sub.Dispose ();
                _sub = null;
            }
        }
    }
}
