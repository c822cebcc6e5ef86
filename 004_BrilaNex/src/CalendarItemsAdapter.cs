/*
 * Supplies the calendar list's rows. Each row inflates item_cell_calendar into a ViewHolder, and
 * binding takes the view model at that position and fills the row from it. App registers an
 * instance under "calendar".
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.eCommunity;

namespace BrilaNex
{
	public class CalendarItemsAdapter : BaseItemsAdapter
	{
		public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCustomCreateViewHolder (Android.Views.ViewGroup parent, int viewType)
		{
			var itemView = Inflater.Inflate (Resource.Layout.item_cell_calendar, null, false);
			return new ViewHolder (itemView);
		}

		public override void OnCustomBindViewHolder (Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
		{
			var vh = (ViewHolder)holder;
			var vm = Items.ElementAt (position).Element;
			vh.ConfigureViewViewModel (vm);
		}
	}
}
