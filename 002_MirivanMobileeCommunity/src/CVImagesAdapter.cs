/*
 * Pages a sequence of CVImage into a ViewPager, each page a frame holding one image view under a
 * selector foreground. The frame's Tag stores the page index when the page is made. A tap on the
 * page reads that index back and runs SelectionAtIndexCommand with it. InstantiateItem returns the
 * frame itself, so IsViewFromObject can compare by identity.
 */
using System;
using System.Collections.Generic;
using Mirivan.Mobile.Toolkit;
using Android.Content;
using System.Windows.Input;
using Android.Widget;
using Android.Views;
using System.Linq;
using Com.Nostra13.Universalimageloader.Core;
using Android.Support.V4.View;

namespace Mirivan.Mobile.eCommunity
{
    public class CVImagesAdapter : PagerAdapter
    {
        Context _context; 
        ViewGroup.LayoutParams _lp;
        FrameLayout.LayoutParams _lpImageview;
        public IEnumerable<CVImage> Images { get; set; }
        public ICommand SelectionAtIndexCommand { get; set; }

        public CVImagesAdapter (Context context, IEnumerable<CVImage> images, ICommand selectionAtIndexCommand)
        { 
            SelectionAtIndexCommand = selectionAtIndexCommand;
            Images = images;
            _context = context;
            // Both layout parameter objects are made once and shared by every page the adapter
            // builds.
            _lp = new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            _lpImageview = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
        {
            var item = Images.ElementAt (position);
            var subContainer = new FrameLayout (_context);
            var imageView = new ImageView (_context);

            subContainer.LayoutParameters = _lp;
            imageView.LayoutParameters = _lpImageview;
            subContainer.Foreground = _context.Resources.GetDrawable (Resource.Drawable.list_selector);

            // Tablets fit the whole image inside the page without cropping. Phones fill the page
            // and crop the overflow.
            if(Device.IsPad()){
                imageView.SetScaleType (ImageView.ScaleType.CenterInside);
            }
            else{
                imageView.SetScaleType (ImageView.ScaleType.CenterCrop);
            }

            // The handler is attached only if a command exists when the page is made. A command
            // set later affects only pages made after that.
            if (SelectionAtIndexCommand != null) {
                subContainer.Click += view_Click;
            }

            // Boxed as a Java Integer so the click handler can read the page index back from the
            // view.
            subContainer.Tag = new Java.Lang.Integer (position); 

            ImageViewTool.SetImageCVImage (item, imageView, null);

            subContainer.AddView (imageView);

            container.AddView (subContainer);
            return subContainer;
        }

        void view_Click (object sender, EventArgs e)
        {
            if (SelectionAtIndexCommand != null) {
                var view = sender as View;
                var index = (int)view.Tag;
                SelectionAtIndexCommand.Execute(index);
            }
        }

        /// <summary>
        /// Pages are removed from the container when the pager destroys them.
        /// </summary>
        public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView ((View)@object);
        }

        public override int Count {
            get {
                // Count() enumerates the sequence each time the pager asks, so the count follows
                // whatever sequence Images currently holds.
                return Images.Count();
            }
        }

        public override bool IsViewFromObject (View view, Java.Lang.Object @object)
        {
            return view == @object;
        }

        // Every page is made again when the images change, so none keeps an old image.
        public override int GetItemPosition (Java.Lang.Object @object)
        {
            return PositionNone;
        }
    }
}
