/*
 * Two RecyclerView holders for item cells. ItemViewHolder binds an item's title, subtitle, brief
 * and distance texts, its design colours and a thumbnail, hiding each text view whose value is
 * empty. It can also carry extra views looked up by name. ItemBigViewHolder binds title, subtitle
 * and background, then builds either a square gallery of up to four images or a single thumbnail
 * sized to its aspect ratio, from views it positions by hand inside a frame. Each gallery tile
 * opens its image URL through the app router when tapped.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Java.IO;
using Android.Net;
using Android.Graphics.Drawables;
using System.Reactive.Linq;

using ReactiveUI;
using System.Linq;
using Mirivan.Mobile.Toolkit;
using Android.Support.V7.Widget;

namespace Mirivan.Mobile.eCommunity
{
    public class ItemViewHolder : RecyclerView.ViewHolder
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
        /// Created on the first SetCustomView, so it is null until then.
        /// </summary>
        Dictionary<string, View> _customViews;

        public void SetCustomView (string name, View view)
        {
            if (_customViews == null) {
                _customViews = new Dictionary<string, View> ();
            }
            // Assigning by key replaces any view already stored under the same name.
            _customViews [name] = view;
        }

        public View GetCustomView (string name)
        {
            // Needs an earlier SetCustomView for this name. With no views stored the dictionary is
            // null, and an unknown name makes the indexer throw.
            return _customViews [name];
        }

        /// <summary>
        /// Each FindViewById result is null when the inflated layout lacks that id, which is why
        /// the fields are null-checked before use.
        /// </summary>
        public ItemViewHolder (View v, RelativeLayout.LayoutParams imageviewLayoutParams, LinearLayout.LayoutParams textsContainerLayoutParams, LinearLayout.LayoutParams imagesContainerLayoutParams, AbsListView.LayoutParams viewLayoutParams) : base(v)
        {
            TitleTextView = v.FindViewById<TextView> (Resource.Id.textview);
            SubtitleTextView = v.FindViewById<TextView> (Resource.Id.subtitle_textview);
            ThumbnailImageView = v.FindViewById<ImageView> (Resource.Id.imageview);
            DistanceTextView = v.FindViewById<TextView> (Resource.Id.distance_textview);
            BriefTextView = v.FindViewById<TextView> (Resource.Id.brief_textview);
            BackgroundLayout = v.FindViewById<LinearLayout> (Resource.Id.linearlayout);
            TextsContainer = v.FindViewById<LinearLayout> (Resource.Id.texts_container);
            ImagesContainer = v.FindViewById<RelativeLayout> (Resource.Id.images_container);
            CardView = v.FindViewById<CardView> (Resource.Id.card_view);
			
            // The thumbnail and image container sizes are overridden only when the shared
            // ItemsAdapter setting asks for it. The texts container always takes the passed
            // parameters.
            if (ThumbnailImageView != null && ItemsAdapter.Customize.SetThumbnailImageViewSize) {
                ThumbnailImageView.LayoutParameters = imageviewLayoutParams;
            }
            if (TextsContainer != null) {
                TextsContainer.LayoutParameters = textsContainerLayoutParams;
            }
            if (ImagesContainer != null && ItemsAdapter.Customize.SetThumbnailImageViewSize) {
                ImagesContainer.LayoutParameters = imagesContainerLayoutParams;
            }

            // The root must be a FrameLayout for the cast below, which puts the list selector over
            // the cell as a foreground.
            v.LayoutParameters = viewLayoutParams;
            ((FrameLayout)v).Foreground = v.Context.Resources.GetDrawable(Resource.Drawable.list_selector);
        }

        /// <summary>
        /// Each branch sets visibility explicitly, to shown or hidden, because a recycled holder
        /// may still carry the state of the previous item.
        /// </summary>
        public void Configure (ProximityElement<ItemViewModel> vm, Com.Nostra13.Universalimageloader.Core.DisplayImageOptions opts)
        {
            var element = vm.Element;
            if (TitleTextView != null) {
                if (!string.IsNullOrEmpty (element.Title)) {
                    TitleTextView.Text = element.Title;
                    TitleTextView.Visibility = ViewStates.Visible;

                } else {
                    TitleTextView.Visibility = ViewStates.Gone;
                }

                TitleTextView.SetTextColor(element.Design.TitleTextColor.ToAndroidColor());
            }
            if (SubtitleTextView != null) {
                if (!string.IsNullOrEmpty (element.Subtitle)) {
                    SubtitleTextView.Text = element.Subtitle;
                    SubtitleTextView.Visibility = ViewStates.Visible;

                } else {
                    SubtitleTextView.Visibility = ViewStates.Gone;
                }
                SubtitleTextView.SetTextColor(element.Design.SubtitleTextColor.ToAndroidColor());
            }

            if (BriefTextView != null) {
                if (!string.IsNullOrEmpty (element.Brief)) {
                    BriefTextView.Text = element.Brief;
                    BriefTextView.Visibility = ViewStates.Visible;

                } else {
                    BriefTextView.Visibility = ViewStates.Gone;
                }

                BriefTextView.SetTextColor(element.Design.BriefTextColor.ToAndroidColor());
            }


            if (DistanceTextView != null) {
                // The distance text comes from the proximity wrapper, not from the item itself.
                if (!string.IsNullOrEmpty (vm.FormattedDistance)) {
                    DistanceTextView.Text = vm.FormattedDistance;
                    DistanceTextView.Visibility = ViewStates.Visible;

                } else {
                    DistanceTextView.Visibility = ViewStates.Gone;
                }

                DistanceTextView.SetTextColor(element.Design.DistanceTextColor.ToAndroidColor());
            }

            if (BackgroundLayout != null) {
                BackgroundLayout.SetBackgroundColor (element.Design.BackgroundColor.ToAndroidColor());
            }

            ImagesContainer.SetVisible (element.ShowThumbnail, ViewStates.Gone);
            if (ThumbnailImageView != null) {
                // Cleared first so a recycled cell does not show the previous item's image while
                // the new one loads. The image comes from the URL if there is one, else from the
                // placeholder image, else from the bundled placeholder drawable.
                ThumbnailImageView.SetImageDrawable (null);
                if (!string.IsNullOrEmpty (element.ThumbnailUrl)) {
                    ImageViewTool.SetImageWithUrl(element.ThumbnailUrl, ThumbnailImageView, opts);
                }
                else if (element.PlaceholderImage != null) {
                    ImageViewTool.SetImageCVImage (element.PlaceholderImage, ThumbnailImageView, opts);
                } else {
                    ThumbnailImageView.SetImageResource (AResource.Drawable.Placeholder);
                }
            }
        }
    }


    /// <summary>
    /// Holds nothing but its views; each Configure rebuilds the gallery from scratch.
    /// </summary>
    public class ItemBigViewHolder : RecyclerView.ViewHolder
    {
        TextView _titleTextView;
        TextView _briefTextView;
        ImageView _thumbnailImageView;
        LinearLayout _backgroundLayout;
        FrameLayout _imagesContainer;

        public ItemBigViewHolder (View itemView) : base (itemView)
        {
            this._titleTextView = itemView.FindViewById<TextView> (Resource.Id.textview);
            this._briefTextView = itemView.FindViewById<TextView> (Resource.Id.brief_textview);
            this._backgroundLayout = itemView.FindViewById<LinearLayout> (Resource.Id.background_layout);
            this._imagesContainer = itemView.FindViewById<FrameLayout> (Resource.Id.images_container);

            ((FrameLayout)itemView).Foreground = itemView.Context.Resources.GetDrawable (Resource.Drawable.list_selector);
        }

        public void Configure (ProximityElement<ItemViewModel> vm)
        {
            var element = vm.Element;
            if (_titleTextView != null) {
                if (!string.IsNullOrEmpty (element.Title)) {
                    _titleTextView.Text = element.Title;
                    _titleTextView.Visibility = ViewStates.Visible;

                } else {
                    _titleTextView.Visibility = ViewStates.Gone;
                }

                _titleTextView.SetTextColor(element.Design.TitleTextColor.ToAndroidColor());
            }

            if (_briefTextView != null) {
                if (!string.IsNullOrEmpty (element.Subtitle)) {
                    _briefTextView.Text = element.Subtitle;
                    _briefTextView.Visibility = ViewStates.Visible;

                } else {
                    _briefTextView.Visibility = ViewStates.Gone;
                }

                _briefTextView.SetTextColor(element.Design.TitleTextColor.ToAndroidColor());
            }


            if (_backgroundLayout != null) {
                _backgroundLayout.SetBackgroundColor (element.Design.BackgroundColor.ToAndroidColor());
            }

            SetupGallery (vm);
        }

        void SetupGallery (ProximityElement<ItemViewModel> vm )
        {
            var element = vm.Element;
            if (_imagesContainer != null) {
                // Removes the tiles built for the previous item, since SetupGallery adds new views
                // on every bind.
                _imagesContainer.RemoveAllViews ();
                // The gallery is as wide as the screen less 12 dp, and square. For example, a 1080
                // px screen at density 3 gives 1080 - 36 = 1044 px each way.
                int paddingPixel = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 12.0f, ItemView.Resources.DisplayMetrics);
                var width = ItemView.Resources.DisplayMetrics.WidthPixels - paddingPixel;

                var height = width;
                if (element.Gallery != null && element.Gallery.Count > 0) {
                    _imagesContainer.Visibility = ViewStates.Visible;
                    _imagesContainer.LayoutParameters.Height = height;

                    var first = element.Gallery.First ();
                    // The first image's aspect ratio picks the layout. Below 1.0 the big image
                    // fills the left side and small tiles stack in a column on the right.
                    // Otherwise the big image fills the top and small tiles line up beneath it.
                    var firstRatio = (double)first.Width / (double)first.Height;

                    var smallWidth = 0;
                    var smallHeight = 0;
                    // Small tile size depends on the count. One image gives 0, so the first image
                    // fills everything. Two images split the area in half across or down. Three
                    // use half-width squares, and four or more use third-width squares. Images
                    // after the fourth are not shown.
                    if (element.Gallery.Count == 1) {
                        smallWidth = 0;
                        smallHeight = 0;
                    }
                    else if(element.Gallery.Count == 2)
                    {
                        if (firstRatio < 1.0)
                        {
                            smallWidth = width / 2;
                            smallHeight = height;
                        }
                        else{
                            smallWidth = width;
                            smallHeight = height / 2;
                        }
                    }
                    else if(element.Gallery.Count == 3)
                    {
                        smallWidth = width / 2;
                        smallHeight = smallWidth;
                    }
                    else
                    {
                        smallWidth = width / 3;
                        smallHeight = smallWidth;
                    }

                    // Trace with width 1000 and 3 images: small tiles are 500 by 500, so the first
                    // image is 500 by 1000 at (0,0), the second is at (500,0) and the third is at
                    // (500,500).
                    if (firstRatio < 1.0)
                    {
                        CreateImageView(width - smallWidth, height, element.Gallery[0].Url, 0, 0);
                        if (element.Gallery.Count >= 2)
                        {
                            CreateImageView(smallWidth, smallHeight, element.Gallery[1].Url, width - smallWidth, 0);
                        }
                        if (element.Gallery.Count >= 3)
                        {
                            CreateImageView(smallWidth, smallHeight, element.Gallery[2].Url, width - smallWidth, smallWidth);
                        }
                        if (element.Gallery.Count >= 4)
                        {
                            CreateImageView(smallWidth, smallHeight, element.Gallery[3].Url, width - smallWidth, smallWidth * 2);
                        }
                    }
                    else{
                        // Trace with width 999 and 4 images: small tiles are 333, the first image
                        // is 999 by 666 at (0,0), and the others sit at x 0, 333 and 666 with y
                        // 666. The x position steps by smallHeight, which equals smallWidth for
                        // three or more images.
                        CreateImageView(width, height - smallHeight, element.Gallery[0].Url, 0, 0);
                        if (element.Gallery.Count >= 2)
                        {
                            CreateImageView(smallWidth, smallHeight, element.Gallery[1].Url, 0, height - smallHeight);
                        }
                        if (element.Gallery.Count >= 3)
                        {
                            CreateImageView(smallWidth, smallHeight, element.Gallery[2].Url, smallHeight, height - smallHeight);
                        }
                        if (element.Gallery.Count >= 4)
                        {
                            CreateImageView(smallWidth, smallHeight, element.Gallery[3].Url, smallHeight * 2, height - smallHeight);
                        }

                    }

                }else{
                    if(element.Thumbnail != null){
                        _imagesContainer.Visibility = ViewStates.Visible;

                        // Without a gallery, the single thumbnail keeps its aspect ratio: width
                        // 1000 and an 800 by 400 thumbnail give a container 500 px tall. This tile
                        // is not clickable.
                        var ratio = (double)element.Thumbnail.Width / (double)element.Thumbnail.Height;
                        var calculatedHeight = (int)(width / ratio);
                        _imagesContainer.LayoutParameters.Height = calculatedHeight;

                        CreateImageView(width, calculatedHeight, element.Thumbnail.Url, 0, 0, false);
                    }
                    else{
                        _imagesContainer.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one tile of the given size at (x, y): a black rectangle inset by 5 dp, and the
        /// image inset by a further 1 dp, which leaves a 1 dp black frame. Positions are set with
        /// SetX and SetY, so the container does not lay the tiles out itself.
        /// </summary>
        ImageView CreateImageView(int width, int height, string url, int x, int y, bool clickable = true)
        {
			var lineWidth = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 1.0f, ItemView.Resources.DisplayMetrics);
            // At density 2, padding is 10 px and totalPadding is 12 px. A 500 by 500 tile then
            // gets a 480 by 480 rectangle at x + 10 and a 476 by 476 image at x + 12.
            var padding = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 5.0f, ItemView.Resources.DisplayMetrics);

            var totalPadding = padding + lineWidth;

            var rectView = new View (ItemView.Context);
            rectView.SetBackgroundColor (Android.Graphics.Color.Black);
            rectView.SetX ((float)(x + padding));
            rectView.SetY ((float)(y + padding));

            rectView.LayoutParameters = new FrameLayout.LayoutParams (width - padding*2, height - padding*2);

            var subImageView = new ImageView (ItemView.Context);
            subImageView.SetScaleType (ImageView.ScaleType.CenterCrop);
            subImageView.LayoutParameters = new FrameLayout.LayoutParams (width - totalPadding*2, height - totalPadding*2);
            ImageViewTool.SetImageWithUrl (url, subImageView, null);
            subImageView.SetX ((float)(x + totalPadding));
            subImageView.SetY ((float)(y + totalPadding));

            // Clickable tiles get a frame the size of the rectangle that carries the list
            // selector. It is added before the rectangle and the image.
            if (clickable) {
                var clickView = new FrameLayout (ItemView.Context);
                clickView.SetX ((float)(x + padding));
                clickView.SetY ((float)(y + padding));
                clickView.LayoutParameters = new FrameLayout.LayoutParams (width - padding*2, height - padding*2);
                clickView.Foreground = ItemView.Context.Resources.GetDrawable (Resource.Drawable.list_selector);
                _imagesContainer.AddView (clickView);

                // The router is looked up at tap time. Any failure, such as a URL that System.Uri
                // cannot parse, is swallowed, so the tap does nothing.
                clickView.Click += delegate(object sender, EventArgs e) {
                    try{
                        DI.GetService<IECommunityRouter>().NavigateToUri(new System.Uri(url));
                    }catch(Exception){
                    }
                };
            }

            _imagesContainer.AddView (rectView);
            _imagesContainer.AddView (subImageView);

            return subImageView;
        }
    }
}
