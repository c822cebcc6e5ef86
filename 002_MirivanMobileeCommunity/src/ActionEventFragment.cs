/*
 * Shows an event action inside the shared information layout from ActionInformationFragment,
 * supplying as content a schedule line above a 180dp image carousel. The view model set through
 * NewInstance feeds this content, and through GetViewModel it also feeds the base class's title
 * and description bindings.
 */
namespace Mirivan.Mobile.eCommunity
{
	using System;
	using Android.Widget;
	using ReactiveUI;
	using Android.Util;
	using Android.Views;
	using System.Net.Http;
	using System.Reactive.Linq;
	using System.Reactive;
	using Android.Support.V7.Widget;
	using Android.Graphics.Drawables;
	using Android.Graphics;
	using Android.Graphics.Drawables.Shapes;
	using System.Reactive.Disposables;
	using System.Dynamic;
	using Android.Webkit;
	using Android.Content;
	using Android.Runtime;
	using Toolkit;
	

	public class ActionEventFragment : ActionInformationFragment,  IViewFor<ActionEventViewModel>
	{
		public static ActionEventFragment NewInstance(ActionEventViewModel viewmodel)
		{
			return new ActionEventFragment { ViewModel = viewmodel };
		}

		/// <summary>
		/// Called by the base OnCreateView before the bindings are set up; it stacks the schedule
		/// label and the carousel in one vertical column.
		/// </summary>
		protected override View GetContentView ()
		{
			var frame = new LinearLayout(Activity) {
				LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
				Orientation = Orientation.Vertical
			};

			var padding = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 12, Activity.Resources.DisplayMetrics);
			var label = new AppTextView (Activity) { 
				LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
			};

			label.SetPadding (0, padding, 0, padding);
			label.Text = ViewModel.FormattedSchedule;
			// The small text appearance and the title colour apply unless the label's tag already
			// holds the marker string checked here.
			if (label.Tag == null || label.Tag.ToString () != "pmr") {
				label.SetTextAppearance (Activity, global::Android.Resource.Attribute.TextAppearanceSmall);
				label.SetTextColor (ViewModel.TitleTextColor.ToAndroidColor ());
			}

			frame.AddView (label);

			var height = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 180, Activity.Resources.DisplayMetrics);
			var imagesCarousel = new CVImagesCarouselWidget (Activity);
			imagesCarousel.SetCVImages (ViewModel.Gallery);
			imagesCarousel.SetSelectionCommand (ViewModel.SelectGalleryImageAtIndexCommand);
			// Indicator colours come from the circuit design when one is present, and otherwise
			// from the design view model resolved through DI.
			if (ViewModel.CircuitDesignVM != null) {
				imagesCarousel.SetIndicatorColors (ViewModel.CircuitDesignVM.NavBarBackgroundColor, ViewModel.CircuitDesignVM.NavBarTextColor);
			} else {
				var detailsDesign = DI.GetService<IDesignViewModel>();
				imagesCarousel.SetIndicatorColors(detailsDesign.ItemActionsTextColor, detailsDesign.ItemActionsBackgroundColor);
			}
			imagesCarousel.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);
			frame.AddView (imagesCarousel);

			return frame;
		}

		public override ActionViewModel GetViewModel ()
		{
			return ViewModel;
		}

		private ActionEventViewModel _ViewModel;
		public ActionEventViewModel ViewModel {
			get { return _ViewModel; }
			set { _ViewModel = value; }
		}

		/// <summary>
		/// The explicit cast means assigning a view model of any other type throws
		/// InvalidCastException.
		/// </summary>
		object IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (ActionEventViewModel) value;	}
		}
	}
}
