/*
 * Shows an action's picture as the content of an information action screen and runs the picture's
 * command when it is tapped. The base class gets the content from GetContentView and the shared
 * action data from GetViewModel. The typed ViewModel property also serves ReactiveUI through
 * IViewFor.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;
using Android.App;
using Android.Graphics.Drawables.Shapes;
namespace Mirivan.Mobile.eCommunity
{
    public class ActionPictureFragment : ActionInformationFragment, IViewFor<ActionPictureViewModel>
    {
        FrameLayout _framelayout;
        ImageView _imageview;
        ActionPictureViewModel _ViewModel;

        public static ActionPictureFragment NewInstance(ActionPictureViewModel viewmodel)
        {
            return new ActionPictureFragment
            {
                ViewModel = viewmodel
            };
        }

        protected override View GetContentView()
        {
            _framelayout = new FrameLayout (Activity);
            _imageview = new ImageView (Activity);
            _framelayout.AddView (_imageview);
            _framelayout.LayoutParameters = new LinearLayout.LayoutParams (LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent); 

            _imageview.LayoutParameters = new FrameLayout.LayoutParams (FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent); 
            // With full width, wrap-content height and adjusted bounds, the image's aspect ratio
            // sets the height; CenterCrop crops any overflow.
            _imageview.SetScaleType (ImageView.ScaleType.CenterCrop);
            _imageview.SetAdjustViewBounds (true);
            // A null picture leaves the image view empty.
            if (ViewModel.Picture != null) {
                ImageViewTool.SetImageCVImage (ViewModel.Picture.Image, _imageview);
            }

            // The list selector is used as the foreground so pressed feedback is drawn over the
            // image.
            _framelayout.Foreground = Activity.Resources.GetDrawable (Resource.Drawable.list_selector);
            _framelayout.Click += _framelayout_Click;
            return _framelayout;
        }

        void _framelayout_Click (object sender, EventArgs e)
        {
            ViewModel.Picture.Command.Execute (null);
        }

        public override void OnDestroyView ()
        {
            base.OnDestroyView ();
            _imageview.Click -= _framelayout_Click;
        }

        public override ActionViewModel GetViewModel()
        {
            return ViewModel;
        }

        public ActionPictureViewModel ViewModel {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }

        object IViewFor.ViewModel {
            get { return ViewModel; }
            // The untyped setter casts, so assigning a non-null view model of another type throws
            // InvalidCastException.
            set { ViewModel = (ActionPictureViewModel)value; }
        }
    }
}
