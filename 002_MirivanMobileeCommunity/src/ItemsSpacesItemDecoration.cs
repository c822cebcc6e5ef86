/*
 * Applies the base spacing to every item except the first and the last.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace Mirivan.Mobile.eCommunity
{
    public class ItemsSpacesItemDecoration : SpacesItemDecoration
    {
		public ItemsSpacesItemDecoration(int space) : base (space)
		{
		}
		public ItemsSpacesItemDecoration(int top, int right, int bottom, int left): base (top, right, bottom, left)
		{
		}
     	public override void GetItemOffsets (Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
		{
			var position = parent.GetChildPosition(view);
			// For the first and last positions, outRect is left untouched, so those items get none
			// of this decoration's spacing.
			if (position!= 0 && position != parent.GetAdapter().ItemCount - 1)
			{
				base.GetItemOffsets(outRect, view, parent, state);
			}
		}
    }
}
