// Stand-in for Android.Widget.AdapterView (Android host): a view whose children are an adapter's rows. When the
// adapter is set or notifies a change, the rows are made again with GetView for each position (at once when the
// view is attached, else when it gets attached); the device taps row N with PerformItemClick.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public abstract class AdapterView : ViewGroup
	{
		public const int InvalidPosition = -1;

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs (AdapterView parent, View view, int position, long id) : base (parent, view, position, id)
			{
			}
		}

		class Observer : DataSetObserver
		{
			readonly AdapterView _view;

			public Observer (AdapterView view)
			{
				_view = view;
			}

			public override void OnChanged ()
			{
				_view.DataChanged ();
			}
		}

		IAdapter _adapter;
		readonly Observer _observer;
		bool _dirty;

		protected AdapterView (Context context) : base (context)
		{
			_observer = new Observer (this);
		}

		protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			_observer = new Observer (this);
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public IAdapter RawAdapter {
			get { return _adapter; }
			set {
				if (_adapter != null)
					_adapter.UnregisterDataSetObserver (_observer);
				_adapter = value;
				if (_adapter != null)
					_adapter.RegisterDataSetObserver (_observer);
				DataChanged ();
			}
		}

		public int Count {
			get { return _adapter == null ? 0 : _adapter.Count; }
		}

		protected virtual void DataChanged ()
		{
			_dirty = true;
			if (IsAttachedToWindow)
				Layout ();
		}

		internal override void DispatchAttachedToWindow ()
		{
			base.DispatchAttachedToWindow ();
			if (_dirty)
				Layout ();
		}

		void Layout ()
		{
			_dirty = false;
			LayoutChildren ();
		}

		// Makes the rows again from the adapter.
		protected abstract void LayoutChildren ();

		protected View ObtainView (int position, View convertView)
		{
			return _adapter.GetView (position, convertView, this);
		}

		public bool PerformItemClick (View view, int position, long id)
		{
			var handler = ItemClick;
			if (handler == null)
				return false;
			handler (this, new ItemClickEventArgs (this, view, position, id));
			return true;
		}
	}
}
