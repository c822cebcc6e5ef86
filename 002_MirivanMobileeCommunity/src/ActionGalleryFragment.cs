/*
 * Shows a gallery action as a single image carousel inside the shared information layout, with the
 * base class binding the title and description through GetViewModel.
 */
namespace Mirivan.Mobile.eCommunity
{
    using ReactiveUI;
	using Android.Widget;
	using Android.Util;
	using Android.Views;
	using Toolkit;
    
	public class ActionGalleryFragment : ActionInformationFragment, IViewFor<ActionGalleryViewModel>
    {
		public static ActionGalleryFragment NewInstance(ActionGalleryViewModel viewmodel)
		{
			return new ActionGalleryFragment { ViewModel = viewmodel };
		}
		
		protected override View GetContentView ()
		{
			// Tablets get a taller carousel: at a density of 2.0 this is 520 px instead of 360 px.
			var heightInDip = Device.IsPad() ? 260 : 180;
			var height = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, heightInDip, Activity.Resources.DisplayMetrics);
			var imagesCarousel = new CVImagesCarouselWidget (Activity);
			imagesCarousel.SetCVImages (ViewModel.Gallery);
			imagesCarousel.SetSelectionCommand (ViewModel.SelectGalleryImageAtIndexCommand);
			// Indicator colours come from the circuit design when one is present, and otherwise
			// from the design view model resolved through DI.
			if (ViewModel.CircuitDesignVM != null) {
				imagesCarousel.SetIndicatorColors (ViewModel.CircuitDesignVM.NavBarBackgroundColor, ViewModel.CircuitDesignVM.NavBarTextColor);
			} else {
				var detailsDesign = DI.GetService<IDesignViewModel>();
				imagesCarousel.SetIndicatorColors(detailsDesign.ItemActionsBackgroundColor, detailsDesign.ItemActionsTextColor);  
			}
			imagesCarousel.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);
		
			return imagesCarousel;
		}

		public override ActionViewModel GetViewModel ()
		{
			return ViewModel;
		}

        private ActionGalleryViewModel _ViewModel;
        public ActionGalleryViewModel ViewModel {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }

        /// <summary>
        /// The explicit cast means assigning a view model of any other type throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (ActionGalleryViewModel) value;	}
        }
    }
}
