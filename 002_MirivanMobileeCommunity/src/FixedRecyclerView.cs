/*
 * RecyclerView subclass with no added behaviour. Its three constructors mirror the base ones, so
 * it can be built in code or inflated from layout XML.
 */
using Android.Support.V7.Widget;
using Android.Runtime;
using Android.Content;
using Android.Util;

namespace Mirivan.Mobile.eCommunity
{
	public class FixedRecyclerView : RecyclerView
	{
		public FixedRecyclerView (Context context): base(context){
		}

		public FixedRecyclerView (Context context, IAttributeSet attrs): base(context, attrs){
		}

		public FixedRecyclerView (Context context, IAttributeSet attrs, int defStyle): base(context, attrs, defStyle){
		}
	}

}
