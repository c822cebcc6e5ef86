/*
 * Shows saved favourites as fixed-height cards, each with title, subtitle, brief, distance and
 * thumbnail, and colours that follow per-item observables. OnCustomCreateViewHolder computes one
 * set of layout params on its first call and hands the same instances to every holder it builds.
 * OnCustomBindViewHolder fills each row's text and image from the element at that position. It
 * then swaps the holder's colour subscriptions for five new ones that apply colours through the
 * shared UI-thread dispatcher. Those subscriptions live in the holder's CompositeDisposable, which
 * is cleared on every rebind and when RecyclerView recycles the holder.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.Support.V7.Widget;
using Android.OS;
using Android.Runtime;
using System.Linq;
using Android.Graphics;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Android.Content.Res;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// Card list of saved favourites. Each row shows text, distance and a thumbnail, and takes its
    /// colours from per-item observables that stay live until the row is rebound or recycled.
    /// </summary>
    public class FavouritesAdapter : BaseFavouritesAdapter
    {

        /// <summary>
        /// Built together on the first OnCustomCreateViewHolder call and never rebuilt, so every
        /// holder's views share these four instances.
        /// </summary>
        private AbsListView.LayoutParams _viewLayoutParams;
        private RelativeLayout.LayoutParams _imageviewLayoutParams;
        private LinearLayout.LayoutParams _textsContainerLayoutParams;
        private LinearLayout.LayoutParams _imagesContainerLayoutParams;

        public FavouritesAdapter() : 
            base()
        {
        }

        public class Customize
        {
            /// <summary>
            /// Static, so one hook serves every FavouritesAdapter. When set, it runs at the end of
            /// every bind, after the text, thumbnail and colour subscriptions are in place, and
            /// receives the adapter, the holder and the element.
            /// </summary>
            public static Action<FavouritesAdapter, ViewHolder, ProximityElement<FavouriteViewModel>> CustomizeViewHolder;
        }

        public class ViewHolder : RecyclerView.ViewHolder
        {
            public TextView TitleTextView;
            public TextView SubtitleTextView;
            public TextView DistanceTextView;
            public TextView BriefTextView;
            public ImageView ThumbnailImageView;
            public LinearLayout BackgroundLayout;
            public LinearLayout TextsContainer;
            public RelativeLayout ImagesContainer;
            public CardView CardView;

            /// <summary>
            /// Emptied, but kept, when the bindings are torn down. Null only on a holder made by the
            /// runtime constructor; RegisterDisposable then drops the subscription it is given without disposing it.
            /// </summary>
            private CompositeDisposable _subs;
            public void RegisterDisposable(IDisposable d)
            {
                if (_subs != null) {
                    _subs.Add(d);
                }
            }
            /// <summary>
            /// CompositeDisposable.Clear disposes every registered subscription and empties the
            /// set, but the set stays usable, so the next bind can register into it again.
            /// </summary>
            public void TearDownBindings()
            {
                if (_subs != null) {
                    this._subs.Clear();
                }
            }

            /// <summary>
            /// Each child is looked up by id. A missing child stays null, its layout params are
            /// skipped here, and the bind code checks the same fields before setting text or
            /// images.
            /// </summary>
            public ViewHolder (View v, RelativeLayout.LayoutParams imageviewLayoutParams, LinearLayout.LayoutParams textsContainerLayoutParams, LinearLayout.LayoutParams imagesContainerLayoutParams, AbsListView.LayoutParams viewLayoutParams) : 
                base(v)
            {
                // _subs is still null at this point, so this call does nothing. The set created on
                // the next line receives the first bind's subscriptions.
                TearDownBindings();
                _subs = new CompositeDisposable();

                TitleTextView = v.FindViewById<TextView>(Resource.Id.textview);
                SubtitleTextView = v.FindViewById<TextView>(Resource.Id.subtitle_textview);
                ThumbnailImageView = v.FindViewById<ImageView>(Resource.Id.imageview);
                DistanceTextView = v.FindViewById<TextView>(Resource.Id.distance_textview);
                BriefTextView = v.FindViewById<TextView>(Resource.Id.brief_textview);
                BackgroundLayout = v.FindViewById<LinearLayout>(Resource.Id.linearlayout);
                TextsContainer = v.FindViewById<LinearLayout>(Resource.Id.texts_container);
                ImagesContainer = v.FindViewById<RelativeLayout>(Resource.Id.images_container);
                CardView = v.FindViewById<CardView>(Resource.Id.card_view);

                if (ThumbnailImageView != null)
                {
                    ThumbnailImageView.LayoutParameters = imageviewLayoutParams;
                }
                if (TextsContainer != null)
                {
                    TextsContainer.LayoutParameters = textsContainerLayoutParams;
                }
                if (ImagesContainer != null)
                {
                    ImagesContainer.LayoutParameters = imagesContainerLayoutParams;
                }

                // The root gets the shared params built in OnCustomCreateViewHolder, giving every
                // row the same px height at full width.
                v.LayoutParameters = viewLayoutParams;
            }

            /// <summary>
            /// Runtime constructor: every view field and _subs stay null, so registering and
            /// tearing down do nothing on such a holder.
            /// </summary>
            public ViewHolder (IntPtr handle, JniHandleOwnership transfer) :
                base(handle, transfer)
            {
            }
        }

        public override void OnCustomBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ViewHolder vh = holder as ViewHolder;
            // Favourites and the element type come from the base adapter. The text rows read the
            // wrapped view model, while distance comes from the wrapper itself.
            ProximityElement<FavouriteViewModel> element = Favourites.ElementAt(position);
            var vm = element.Element;

            // set up text
            if (vh.TitleTextView != null)
            {
                // Non-empty text sets the value and restores Visible, which a reused row needs if
                // a previous item hid it. Null or empty text collapses the view with Gone.
                if (!string.IsNullOrEmpty(vm.Title))
                {
                    vh.TitleTextView.Text = vm.Title;
                    vh.TitleTextView.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.TitleTextView.Visibility = ViewStates.Gone;
                }
            }

            if (vh.SubtitleTextView != null)
            {
                if (!string.IsNullOrEmpty(vm.Subtitle))
                {
                    vh.SubtitleTextView.Text = vm.Subtitle;
                    vh.SubtitleTextView.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.SubtitleTextView.Visibility = ViewStates.Gone;
                }
            }

            if (vh.BriefTextView != null)
            {
                if (!string.IsNullOrEmpty(vm.Brief))
                {
                    vh.BriefTextView.Text = vm.Brief;
                    vh.BriefTextView.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.BriefTextView.Visibility = ViewStates.Gone;
                }
            }

            if (vh.DistanceTextView != null)
            {
                // FormattedDistance is taken from the proximity wrapper, not from the view model,
                // so an element without a distance hides the field.
                if (!string.IsNullOrEmpty(element.FormattedDistance))
                {
                    vh.DistanceTextView.Text = element.FormattedDistance;
                    vh.DistanceTextView.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.DistanceTextView.Visibility = ViewStates.Gone;
                }
            }

            // set up thumbnail
            if (vh.ThumbnailImageView != null)
            {
                // Clear the image so that the user don't see the previous one.
                vh.ThumbnailImageView.SetImageDrawable(null);

                // element.Element is the same object as vm, so this tests the URL that the next
                // line loads.
                if (!string.IsNullOrEmpty(element.Element.ThumbnailUrl))
                {
                    ImageViewTool.SetImageWithAbsoluteUrl(vm.ThumbnailUrl, vh.ThumbnailImageView, null);
                }
                else
                {
                    vh.ThumbnailImageView.SetImageResource(AResource.Drawable.Placeholder);
                }
            }

            // Each bind first releases the holder's earlier subscriptions, then adds five more.
            // They are also released in OnViewRecycled.
            vh.TearDownBindings();
            // Each colour pipeline drops null colours, converts the rest to Android colours and
            // applies them through the shared UI-thread dispatcher. The lambdas capture vh, so a
            // subscription left over from an earlier bind would keep painting this holder with the
            // previous item's colours. That is why teardown comes first.
            vh.RegisterDisposable(vm.BackgroundColorObs
                .Where(c => c != null)
                .Select(color => color.ToAndroidColor())
                .Subscribe(color => {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                    vh.BackgroundLayout.SetBackgroundColor(color);
                });
            }));
            vh.RegisterDisposable(vm.TitleTextColorObs
                .Where(c => c != null)
                .Select(color => color.ToAndroidColor())
                .Subscribe(color => {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                    vh.TitleTextView.SetTextColor(color);
                });
            }));
            vh.RegisterDisposable(vm.SubtitleTextColorObs
                .Where(c => c != null)
                .Select(color => color.ToAndroidColor())
                .Subscribe(color => {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                    vh.SubtitleTextView.SetTextColor(color);
                });
            }));
            vh.RegisterDisposable(vm.DistanceTextColorObs
                .Where(c => c != null)
                .Select(color => color.ToAndroidColor())
                .Subscribe(color => {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                    vh.DistanceTextView.SetTextColor(color);
                });
            }));
            vh.RegisterDisposable(vm.BriefTextColorObs
                .Where(c => c != null)
                .Select(color => color.ToAndroidColor())
                .Subscribe(color => {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
                    vh.BriefTextView.SetTextColor(color);
                });
            }));

            // Read once per bind; assigning the static hook later affects only rows bound
            // afterwards.
            if (FavouritesAdapter.Customize.CustomizeViewHolder != null)
            {
                FavouritesAdapter.Customize.CustomizeViewHolder(this, vh, element);
            }
        }

        public override RecyclerView.ViewHolder OnCustomCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Only the first call computes the params, so later changes to CellHeight do not reach
            // holders created afterwards.
            if (_viewLayoutParams == null)
            {
                if (CellHeight == 0)
                {
                    CellHeight = 60;
                }

                // ApplyDimension with Dip multiplies by the display density, and the cast
                // truncates. For example, 60 dip at density 2.0 gives 120 px, and a pad then gets
                // (int)(120 * 1.3) = 156.
                var px = (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, CellHeight,
                    Context.Resources.DisplayMetrics);
                if (Toolkit.Device.IsPad())
                {
                    px = (int)(px * 1.3f);
                }

                // Row: full width and px tall. Text container: full width and px tall. Image
                // container: px wide and full height. Image: a px by px square.
                _viewLayoutParams = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, px);
                _textsContainerLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, px);
                _imagesContainerLayoutParams = new LinearLayout.LayoutParams(px, ViewGroup.LayoutParams.MatchParent);
                _imageviewLayoutParams = new RelativeLayout.LayoutParams(px, px);
            }

            // The inflated layout's root must be a FrameLayout for this cast; the list selector is
            // set as its foreground drawable.
            ViewHolder vh = new ViewHolder(Inflater.Inflate(Resource.Layout.adapter_item_element, null), _imageviewLayoutParams, _textsContainerLayoutParams, _imagesContainerLayoutParams, _viewLayoutParams);
            ((FrameLayout)vh.ItemView).Foreground = Context.Resources.GetDrawable(Resource.Drawable.list_selector);

            // customize layout params
            if (ItemsAdapter.Customize.CustomizeLayoutParameters != null)
            {
                // Runs on every create, but it receives the same shared instances that were just
                // assigned to the new holder's views. Whatever it changes on them applies to every
                // row built from them.
                ItemsAdapter.Customize.CustomizeLayoutParameters(_textsContainerLayoutParams, _imagesContainerLayoutParams, _imageviewLayoutParams);
            }
            return vh;
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            base.OnViewRecycled(holder);
            // Recycled holders release their colour subscriptions, so a pooled row stops reacting
            // to the item it last showed.
            if (holder is ViewHolder) {
                (holder as ViewHolder).TearDownBindings();
            }
        }
    }
}
