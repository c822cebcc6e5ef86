/*
 * Wraps a subclass's item list in a RecyclerView adapter and adds an optional header, an optional
 * footer and, just before the footer, blank filler cells, all tracked by a shared
 * CustomGridLayoutManager. When a header exists, adapter positions are shifted down by one before
 * the subclass sees them in the OnCustom methods and OnItemClick. ItemCount also writes the total
 * back into the layout manager. The layout manager must be assigned before headers, footers or
 * clicks are handled.
 */
using Android.Widget;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.Content;
using Android.Support.V7.Widget;
using Mirivan.Mobile.Toolkit;
using Android.Content.Res;
using Java.Lang;

namespace Mirivan.Mobile.eCommunity
{
	public abstract class CVRecyclerAdapter : RecyclerView.Adapter, RecyclerViewItemClickSupport.IOnItemClickListener
	{
		/// <summary>
		/// OnCreateViewHolder sends the header, footer and empty types to plain holders. Types
		/// returned by CustomGetItemViewType must not reuse those values.
		/// </summary>
		public const int VIEW_TYPE_HEADER = 13550;
		public const int VIEW_TYPE_FOOTER = 12435;
		public const int VIEW_TYPE_EMPTY = 34533;
		public const int VIEW_TYPE_NONE = 53643;

		//abstract methods
		public abstract RecyclerView.ViewHolder OnCustomCreateViewHolder (ViewGroup parent, int viewType);

		public abstract void OnCustomBindViewHolder (RecyclerView.ViewHolder holder, int position);

		public abstract void OnItemClick (int position);

		public abstract int GetItemCount ();



		public void SetRecyclerView(RecyclerView recyclerview)
		{
			RecyclerViewItemClickSupport.AddOnItemClickListener(recyclerview, this);
		}


		public CustomGridLayoutManager LayoutManager {
			get;
			set;
		}

		public void SetHeader(View header)
		{
			LayoutManager.HeaderView = header;
		}

		public void SetFooter(View footer)
		{
			LayoutManager.FooterView = footer;
		}

		/// <summary>
		/// Turns an adapter position into a position in the subclass's list; for example, 3 becomes
		/// 2 when a header is shown.
		/// </summary>
		int GetItemRealPosition(int position)
		{
			//remove header view
			if (LayoutManager != null && LayoutManager.HeaderView != null)
			{
				position--;
			}
			return position;
		}

		public override int ItemCount {
			get {
				//must define in inherited class
				var realItemCount = GetItemCount ();

				if (LayoutManager != null) {
					if(LayoutManager.HeaderView != null){
						realItemCount++;
					}
					if(LayoutManager.FooterView != null){
						
						// Filler cells number the remainder of the item count over the span count,
						// and they are added only when a footer exists.
						var emptyViews = GetEmptyViewsCount();

						realItemCount += emptyViews;

						realItemCount++;
					}
					LayoutManager.ItemsCount = realItemCount;
				}
				return realItemCount;
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			RecyclerView.ViewHolder viewHolder = null;
			switch (viewType)
			{
				case VIEW_TYPE_HEADER:
					{
						viewHolder = new SingleViewHolder (LayoutManager.HeaderView); ;
						break;
					}
				case VIEW_TYPE_FOOTER:
					{
						viewHolder = new SingleViewHolder (LayoutManager.FooterView); ;
						break;
					}
				case VIEW_TYPE_EMPTY:
					{
						viewHolder = new SingleViewHolder (new View (AndroidContext.SharedContext)); ;
						break;
					}
				default:
					{
						viewHolder = OnCustomCreateViewHolder(parent, viewType);break;
					}
			}
			return viewHolder;
		}


		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			var viewType = GetItemViewType (position);
			var isEmpty = viewType == VIEW_TYPE_EMPTY;
			var isFooter = viewType == VIEW_TYPE_FOOTER;
			var isHeader = viewType == VIEW_TYPE_HEADER;

			// Header, footer and filler holders wrap ready-made views and are never bound. Only
			// item rows are made clickable and passed on with their shifted position.
			if (!isEmpty && !isFooter && !isHeader) {

				var realPosition = GetItemRealPosition(position);
				holder.ItemView.Clickable = true;
				holder.ItemView.Focusable = true;
				OnCustomBindViewHolder(holder, realPosition);
			}


		}

		public override int GetItemViewType (int position)
		{
			//must define in inherited class for your purposes
			int viewType = CustomGetItemViewType (GetItemRealPosition(position));
			// Worked case with a header, a footer, 5 items and span count 2, which gives 1 filler:
			// position 0 is the header, 1 to 5 are items, 6 is filler, and 7, equal to realCount,
			// is the footer, matching an ItemCount of 8.
			if (LayoutManager != null) {
				if (position == 0 && LayoutManager.HeaderView != null) {
					viewType = VIEW_TYPE_HEADER;
				} else {
					var realCount = GetItemCount () + GetEmptyViewsCount();
					var lastRealIndex = GetItemCount () - 1;
					if(LayoutManager.HeaderView != null){
						realCount ++;
						lastRealIndex ++;
					}
					if (position == realCount && LayoutManager.FooterView != null) {
						viewType = VIEW_TYPE_FOOTER;
					} else if (lastRealIndex < position && position < realCount) {
						viewType = VIEW_TYPE_EMPTY;
					}
				}
			}
			return viewType;
		}

		public void OnItemClickAtIndex (int index)
		{
			if (LayoutManager.HeaderView != null && index == 0) {
				OnHeaderClicked();
			}
			else if (LayoutManager.FooterView != null && index == ItemCount - 1) {
				OnFooterClicked ();
			}
			else
			{
				var realPosition = GetItemRealPosition(index);
				OnItemClick (realPosition);
			}
		}

		protected virtual int CustomGetItemViewType(int position)
		{
			return VIEW_TYPE_NONE;
		}

		protected virtual void OnHeaderClicked()
		{

		}

		protected virtual void OnFooterClicked()
		{
			
		}

		int GetEmptyViewsCount()
		{
			var emptyViews = 0;
			if (LayoutManager.FooterView != null) {
				emptyViews = GetItemCount () % LayoutManager.SpanCount;
			}
			return emptyViews;
		}
	}

	class SingleViewHolder : RecyclerView.ViewHolder
	{
		public SingleViewHolder(View itemView) : base(itemView)
		{
		}
	}
}
