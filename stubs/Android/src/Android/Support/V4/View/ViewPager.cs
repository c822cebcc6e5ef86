// Stand-in for Android.Support.V4.View.ViewPager (Android Support library v4): pages from a PagerAdapter,
// the current one and OffscreenPageLimit on each side instantiated (once the pager is attached to the
// window, as the real one waits for its first layout), the others destroyed; pages are laid out side by
// side, the current one on screen. Changing the current item raises the page-change events and runs the page transformer.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
	public class ViewPager : ViewGroup
	{
		readonly List<Page> _pages = new List<Page> ();
		PagerAdapter _adapter;
		IOnPageChangeListener _listener;
		IPageTransformer _transformer;
		int _current;
		int _limit = 1;

		class Page
		{
			public int Position;
			public Java.Lang.Object Object;
		}

		public ViewPager (Context context) : base (context)
		{
		}

		public ViewPager (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		public event EventHandler<PageScrolledEventArgs> PageScrolled;

		public PagerAdapter Adapter {
			get { return _adapter; }
			set {
				if (_adapter != null) {
					_adapter.Observers.Remove (this);
					foreach (var page in _pages)
						_adapter.DestroyItem (this, page.Position, page.Object);
					_adapter.FinishUpdate (this);
					_pages.Clear ();
					RemoveAllViews ();
				}
				_adapter = value;
				_current = 0;
				if (_adapter == null)
					return;
				_adapter.Observers.Add (this);
				Populate ();
			}
		}

		public int OffscreenPageLimit {
			get { return _limit; }
			set {
				_limit = Math.Max (1, value);
				Populate ();
			}
		}

		public int CurrentItem {
			get { return _current; }
			set { SetCurrentItem (value, false); }
		}

		/// <summary>
		/// smoothScroll is ignored and the page jumps at once, whereas the support library animates
		/// the scroll when it is true.
		/// </summary>
		public void SetCurrentItem (int item, bool smoothScroll)
		{
			if (_adapter == null || _adapter.Count <= 0)
				return;
			item = Math.Clamp (item, 0, _adapter.Count - 1);
			if (item == _current && _pages.Count > 0)
				return;
			var selected = item != _current;
			_current = item;
			if (selected) {
				_listener?.OnPageSelected (item);
				PageSelected?.Invoke (this, new PageSelectedEventArgs (item));
			}
			Populate ();
		}

		public void SetOnPageChangeListener (IOnPageChangeListener listener)
		{
			_listener = listener;
		}

		/// <summary>
		/// reverseDrawingOrder is ignored, so children draw in the order they were added; the
		/// support library uses it to draw pages in reverse order.
		/// </summary>
		public void SetPageTransformer (bool reverseDrawingOrder, IPageTransformer transformer)
		{
			_transformer = transformer;
		}

		protected override void OnAttachedToWindow ()
		{
			base.OnAttachedToWindow ();
			Populate ();
		}

		internal void DataSetChanged ()
		{
			if (_adapter == null)
				return;
			var removed = false;
			foreach (var page in _pages.ToArray ()) {
				var position = _adapter.GetItemPosition (page.Object);
				if (position == PagerAdapter.PositionUnchanged)
					continue;
				if (position == PagerAdapter.PositionNone) {
					_pages.Remove (page);
					_adapter.DestroyItem (this, page.Position, page.Object);
					removed = true;
				} else {
					page.Position = position;
				}
			}
			if (removed)
				_adapter.FinishUpdate (this);
			_current = Math.Clamp (_current, 0, Math.Max (0, _adapter.Count - 1));
			Populate ();
		}

		void Populate ()
		{
			if (_adapter == null || !IsAttachedToWindow)
				return;
			var count = _adapter.Count;
			int first = Math.Max (0, _current - _limit), last = Math.Min (count - 1, _current + _limit);
			foreach (var page in _pages.Where (p => p.Position < first || p.Position > last).ToArray ()) {
				_pages.Remove (page);
				_adapter.DestroyItem (this, page.Position, page.Object);
			}
			for (var position = first; position <= last; position++) {
				if (!_pages.Any (p => p.Position == position))
					_pages.Add (new Page { Position = position, Object = _adapter.InstantiateItem (this, position) });
			}
			var current = _pages.FirstOrDefault (p => p.Position == _current);
			if (current != null)
				_adapter.SetPrimaryItem (this, _current, current.Object);
			_adapter.FinishUpdate (this);
			LayoutPages ();
			// Scrolling is reported only at rest with zero offset, and OnPageScrollStateChanged is
			// never called. The support library reports each scroll step and the dragging,
			// settling and idle states.
			_listener?.OnPageScrolled (_current, 0, 0);
			PageScrolled?.Invoke (this, new PageScrolledEventArgs (_current, 0, 0));
		}

		void LayoutPages ()
		{
			var width = Width > 0 ? Width : Context.Resources.DisplayMetrics.WidthPixels;
			for (var i = 0; i < ChildCount; i++) {
				var child = GetChildAt (i);
				var page = _pages.FirstOrDefault (p => _adapter.IsViewFromObject (child, p.Object));
				if (page == null)
					continue;
				var left = (page.Position - _current) * width;
				child.Layout (left, 0, left + width, Height);
				_transformer?.TransformPage (child, page.Position - _current);
			}
		}

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs (int position)
			{
				Position = position;
			}

			public int Position { get; private set; }
		}

		public class PageScrolledEventArgs : EventArgs
		{
			public PageScrolledEventArgs (int position, float positionOffset, int positionOffsetPixels)
			{
				Position = position;
				PositionOffset = positionOffset;
				PositionOffsetPixels = positionOffsetPixels;
			}

			public int Position { get; private set; }
			public float PositionOffset { get; private set; }
			public int PositionOffsetPixels { get; private set; }
		}

		public interface IOnPageChangeListener
		{
			void OnPageScrollStateChanged (int state);
			void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels);
			void OnPageSelected (int position);
		}

		public interface IPageTransformer
		{
			void TransformPage (Android.Views.View page, float position);
		}
	}
}
