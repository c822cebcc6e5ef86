/*
 * Builds Android MarkerOptions for a QTBucket or a single Item, given a Context.
 */
using Android.Content;
using Android.Gms.Maps.Model;

namespace Mirivan.Mobile.eCommunity
{
	public interface IMarkerOptionsGenerator
	{
		MarkerOptions MarkerOptionsForQTBucket (Context context, QTBucket bucket);

		MarkerOptions MarkerOptionsForItem (Context context, Item item);
	}
}
