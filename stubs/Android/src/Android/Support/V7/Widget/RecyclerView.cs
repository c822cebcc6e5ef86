// Stand-in for Android.Support.V7.Widget.RecyclerView (Android Support library v7): a list of item views
// made by its adapter: whenever the adapter or layout manager is set, or the adapter notifies a change,
// every item gets a view holder (taken back from the recycled ones of its view type, or created with
// OnCreateViewHolder) bound with OnBindViewHolder, and its item view becomes a child, placed by the
// layout manager (plus the item decorations' offsets). A touch goes to the item touch listeners, then
// to the item view under it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
	public class RecyclerView : ViewGroup
	{
		readonly List<ViewHolder> _holders = new List<ViewHolder> ();
		readonly Dictionary<int, Stack<ViewHolder>> _recycled = new Dictionary<int, Stack<ViewHolder>> ();
		readonly List<ItemDecoration> _decorations = new List<ItemDecoration> ();
		readonly List<IOnItemTouchListener> _touchListeners = new List<IOnItemTouchListener> ();
		Adapter _adapter;
		LayoutManager _layout;

		public RecyclerView (Context context) : base (context)
		{
		}

		public RecyclerView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public RecyclerView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
		}

		public bool HasFixedSize { get; set; }

		public bool NestedScrollingEnabled { get; set; }

		public void SetAdapter (Adapter adapter)
		{
			if (_adapter != null)
				_adapter.Observers.Remove (this);
			Recycle ();
			_recycled.Clear ();
			_adapter = adapter;
			if (adapter != null)
				adapter.Observers.Add (this);
			Rebind ();
		}

		public Adapter GetAdapter ()
		{
			return _adapter;
		}

		public void SetLayoutManager (LayoutManager layout)
		{
			if (_layout != null && _layout != layout)
				_layout.RecyclerView = null;
			_layout = layout;
			if (layout != null)
				layout.RecyclerView = this;
			Rebind ();
		}

		public LayoutManager GetLayoutManager ()
		{
			return _layout;
		}

		public void AddItemDecoration (ItemDecoration decoration)
		{
			_decorations.Add (decoration);
			Relayout ();
		}

		public void AddOnItemTouchListener (IOnItemTouchListener listener)
		{
			_touchListeners.Add (listener);
		}

		public View FindChildViewUnder (float x, float y)
		{
			for (var i = ChildCount - 1; i >= 0; i--) {
				var child = GetChildAt (i);
				if (x >= child.Left && x < child.Right && y >= child.Top && y < child.Bottom)
					return child;
			}
			return null;
		}

		public int GetChildPosition (View child)
		{
			var holder = _holders.FirstOrDefault (h => h.ItemView == child);
			return holder == null ? -1 : holder.Position;
		}

		public void ScrollToPosition (int position)
		{
			if (_layout == null)
				return;
			_layout.ScrolledPosition = position;
			Relayout ();
		}

		public override bool DispatchTouchEvent (MotionEvent e)
		{
			foreach (var listener in _touchListeners.ToArray ()) {
				if (listener.OnInterceptTouchEvent (this, e)) {
					listener.OnTouchEvent (this, e);
					return true;
				}
			}
			var child = FindChildViewUnder (e.GetX (), e.GetY ());
			if (child != null && child.DispatchTouchEvent (MotionEvent.Obtain (0, 0, e.Action, e.GetX () - child.Left, e.GetY () - child.Top, 0)))
				return true;
			return base.DispatchTouchEvent (e);
		}

		void Recycle ()
		{
			foreach (var holder in _holders) {
				RemoveView (holder.ItemView);
				if (_adapter != null)
					_adapter.OnViewRecycled (holder);
				Stack<ViewHolder> stack;
				if (!_recycled.TryGetValue (holder.ItemViewType, out stack))
					_recycled [holder.ItemViewType] = stack = new Stack<ViewHolder> ();
				stack.Push (holder);
			}
			_holders.Clear ();
		}

		internal void Rebind ()
		{
			Recycle ();
			if (_adapter == null || _layout == null)
				return;
			var count = _adapter.ItemCount;
			// A holder is made and bound for every item, not just those in view as in the real
			// RecyclerView.
			for (var position = 0; position < count; position++) {
				var type = _adapter.GetItemViewType (position);
				Stack<ViewHolder> stack;
				var holder = _recycled.TryGetValue (type, out stack) && stack.Count > 0 ? stack.Pop () : _adapter.OnCreateViewHolder (this, type);
				holder.ItemViewType = type;
				holder.Position = position;
				_adapter.OnBindViewHolder (holder, position);
				_holders.Add (holder);
				AddView (holder.ItemView);
			}
			Relayout ();
		}

		internal void Relayout ()
		{
			if (_layout == null)
				return;
			// Items are laid out at once, outside the measure and layout pass. While the view has
			// no width yet, the screen width is used.
			var width = Width > 0 ? Width : Context.Resources.DisplayMetrics.WidthPixels;
			var state = new State ();
			var bounds = _layout.Place (_holders.Count, width);
			for (var i = 0; i < _holders.Count; i++) {
				var offsets = new Rect ();
				// All decorations write into one Rect here, so a later one that sets a side
				// replaces what an earlier one set. The real RecyclerView zeroes a Rect for each
				// decoration and adds the results.
				foreach (var decoration in _decorations)
					decoration.GetItemOffsets (offsets, _holders [i].ItemView, this, state);
				var r = bounds [i];
				_holders [i].ItemView.Layout (r.Left + offsets.Left, r.Top + offsets.Top, r.Right - offsets.Right, r.Bottom - offsets.Bottom);
			}
		}

		public abstract class Adapter : Java.Lang.Object
		{
			internal readonly List<RecyclerView> Observers = new List<RecyclerView> ();

			public abstract int ItemCount { get; }

			public abstract ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType);

			public abstract void OnBindViewHolder (ViewHolder holder, int position);

			public virtual int GetItemViewType (int position)
			{
				return 0;
			}

			public virtual void OnViewRecycled (Java.Lang.Object holder)
			{
			}

			public void NotifyDataSetChanged ()
			{
				foreach (var view in Observers.ToArray ())
					view.Rebind ();
			}
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder (View itemView)
			{
				if (itemView == null)
					throw new ArgumentNullException (nameof (itemView), "itemView may not be null");
				ItemView = itemView;
				Position = -1;
			}

			protected ViewHolder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			public View ItemView { get; private set; }

			internal int Position;
			internal int ItemViewType;
		}

		public abstract class LayoutManager : Java.Lang.Object
		{
			internal RecyclerView RecyclerView;
			internal int ScrolledPosition;

			public void RemoveAndRecycleAllViews (Recycler recycler)
			{
				(RecyclerView ?? recycler.Owner).Recycle ();
			}

			internal abstract Rect[] Place (int count, int width);
		}

		public abstract class ItemDecoration : Java.Lang.Object
		{
			public virtual void GetItemOffsets (Rect outRect, View view, RecyclerView parent, State state)
			{
			}
		}

		public class State : Java.Lang.Object
		{
		}

		public class Recycler : Java.Lang.Object
		{
			internal readonly RecyclerView Owner;

			public Recycler (RecyclerView owner)
			{
				Owner = owner;
			}
		}

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height)
			{
			}
		}

		public interface IOnItemTouchListener
		{
			bool OnInterceptTouchEvent (RecyclerView rv, MotionEvent e);
			void OnTouchEvent (RecyclerView rv, MotionEvent e);
			void OnRequestDisallowInterceptTouchEvent (bool disallowIntercept);
		}
	}
}
