/*
 * Draws a section header row with a title and a tinted arrow. The arrow rotates between 0° and
 * 180° when the bound cell's SectionOpened differs from the state this holder last showed.
 */
using System;

using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Views.Animations;

namespace Mirivan.Mobile.eCommunity
{
    public class SectionViewHolder : RecyclerView.ViewHolder
    {
		TextView _titleTextView;
		ImageView _arrowImageView;

		IDisposable _arrowStateSub;
		Boolean arrowIsOpen;

        public SectionViewHolder(View itemView) : base (itemView)
        {
			_titleTextView = itemView.FindViewById<TextView>(Resource.Id.title_textview);
			_arrowImageView = itemView.FindViewById<ImageView>(Resource.Id.arrow_imageview);

			_titleTextView.SetTextColor(AppDesign.Colors.CircuitsSummarySectionTextColor.ToAndroidColor());
			ItemView.SetBackgroundColor(AppDesign.Colors.CircuitsSummarySectionBackgroundColor.ToAndroidColor());
			ImageViewTool.SetImageCVImage(EnDurResources.Images.CircuitsSummarySectionHeaderArrow.CreateTintedImageWithColor(AppDesign.Colors.CircuitsSummarySectionTextColor),
			                      _arrowImageView);
			arrowIsOpen = false;
        }

		public void ConfigureWithViewModel(CircuitsSummaryCellViewModel cell){
			_titleTextView.Text = cell.SectionHeaderTitle;

			//animate the arrow
			if(arrowIsOpen != cell.SectionOpened){
				int initAngle;
				int finalAngle;
				if(cell.SectionOpened){
					initAngle = 0;
					finalAngle = 180;
				}else{
					initAngle = 180;
					finalAngle = 0;
				}
				// The rotation pivots on the arrow's center and lasts 300 ms. FillAfter keeps the
				// final angle; for example, opening a closed section leaves the arrow at 180°.
				RotateAnimation animation1 = new RotateAnimation(initAngle, finalAngle, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
				animation1.Duration = 300;
				animation1.FillAfter = true;

				_arrowImageView.StartAnimation(animation1);
			}
			// This records the state now shown, so rebinding the same state does not animate
			// again.
			arrowIsOpen = cell.SectionOpened;
		} 


    }
}
