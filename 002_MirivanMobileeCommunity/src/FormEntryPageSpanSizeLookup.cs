/*
 * Sizes grid cells for a form entry page: every cell spans 2 columns except attachment buttons,
 * which sit two to a row. When the number of buttons is odd, the last one spans 2; for example, 3
 * buttons get spans 1, 1 and 2.
 */
using Android.Support.V7.Widget;

namespace Mirivan.Mobile.eCommunity
{
	public class FormEntryPageSpanSizeLookup: GridLayoutManager.SpanSizeLookup
	{
		private FormEntryPageViewModel _viewmodel;
		private FormEntryPageAdapter _adapter;
		public FormEntryPageSpanSizeLookup (FormEntryPageViewModel viewmodel, FormEntryPageAdapter adapter)
		{
			this._viewmodel = viewmodel;
			this._adapter = adapter;
		}

		public override int GetSpanSize (int position)
		{
			var spanSize = 2;
			if (_adapter.GetItemViewType(position) == FormEntryPageAdapter.VIEW_TYPE_ATTACHMENT_BUTTON)
			{
				if (_viewmodel.AttachmentButtons.Length % 2 == 0)
				{
					spanSize = 1;
				}
				else if (_adapter.GetAttachmentButtonPositionWithAbsolutePosition(position) == _viewmodel.AttachmentButtons.Length - 1)
				{
					spanSize = 2;
				}
				else{
					spanSize = 1;
				}
			}
			return spanSize;
		}

    }
}
