/*
 * Builds one carousel page showing a single item's title and thumbnail; the text colours are
 * reapplied from the design view model on every resume.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public class ItemCarouselFragment : BaseFragment
    {
        public static ItemCarouselFragment NewInstance(ProximityElement<ItemViewModel> item)
        {
            return new ItemCarouselFragment { Item = item };
        }

        public ProximityElement<ItemViewModel> Item { get; set; }

        TextView _textview;
        ImageView _imageview;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is inflated without a parent, so layout_ attributes on the XML root are not
            // applied.
            View view = inflater.Inflate(Resource.Layout.adapter_item_carousel_element, null);

            ItemViewModel item = Item.Element;

            _textview = view.FindViewById<TextView>(Resource.Id.textview);
            _imageview = view.FindViewById<ImageView>(Resource.Id.imageview);

            _textview.Text = item.Title;

            // A thumbnail is loaded only when the element and its ThumbnailUrl are non-null;
            // otherwise the image view keeps its layout content.
            if (Item != null && Item.Element != null && Item.Element.ThumbnailUrl != null)
            {
                CVCache.SharedCache.CachePathForUrl(Item.Element.ThumbnailUrl);

                ImageViewTool.SetImageWithAbsoluteUrl(Item.Element.ThumbnailUrl, _imageview);
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            ItemViewModel itemViewModel = Item.Element;
            // Colours come from the IDesignViewModel registered in DI each time the page resumes,
            // so a change in design shows when the page returns.
            var designVm = DI.GetService<IDesignViewModel>();

            _textview.SetTextColor(designVm.HomeCarouselTextColor.ToAndroidColor());
            _textview.SetBackgroundColor(designVm.HomeCarouselBackgroundColor.ToAndroidColor());
        }
    }
}
