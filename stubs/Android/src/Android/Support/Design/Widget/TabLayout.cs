// Stand-in for Android.Support.Design.Widget.TabLayout (Android Support Design library): a row of tabs,
// each a text view in a horizontal strip (tapping one selects it); SetupWithViewPager makes a tab per
// page of the pager's adapter, titled with its page title, and keeps the selected tab and the pager's
// current page in step. Selecting a tab calls the tab-selected listener.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Util;
using Android.Widget;
using Java.Lang;

namespace Android.Support.Design.Widget
{
	public class TabLayout : FrameLayout
	{
		public const int GravityFill = 0;
		public const int ModeScrollable = 0;
		public const int ModeFixed = 1;

		readonly List<Tab> _tabs = new List<Tab> ();
		readonly LinearLayout _strip;
		IOnTabSelectedListener _listener;
		ViewPager _pager;
		Tab _selected;
		int? _normalTextColor, _selectedTextColor;

		public TabLayout (Context context) : this (context, null)
		{
		}

		public TabLayout (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			_strip = new LinearLayout (context) { Orientation = Orientation.Horizontal };
			AddView (_strip);
		}

		/// <summary>
		/// Only stored: the strip ignores this and TabMode when it lays out tabs. In the support
		/// library they decide whether tabs fill the width or scroll.
		/// </summary>
		public int TabGravity { get; set; }

		public int TabMode { get; set; }

		public int SelectedTabIndicatorColor { get; private set; }

		public int TabCount {
			get { return _tabs.Count; }
		}

		public int SelectedTabPosition {
			get { return _selected == null ? -1 : _selected.Position; }
		}

		public Tab GetTabAt (int index)
		{
			return index >= 0 && index < _tabs.Count ? _tabs [index] : null;
		}

		/// <summary>
		/// Only records the color, because this stub draws no selection indicator; the support
		/// library paints an indicator line in this color under the selected tab.
		/// </summary>
		public void SetSelectedTabIndicatorColor (int color)
		{
			SelectedTabIndicatorColor = color;
		}

		public void SetTabTextColors (int normalColor, int selectedColor)
		{
			_normalTextColor = normalColor;
			_selectedTextColor = selectedColor;
			foreach (var tab in _tabs)
				tab.UpdateView ();
		}

		public void SetOnTabSelectedListener (IOnTabSelectedListener listener)
		{
			_listener = listener;
		}

		public void SetupWithViewPager (ViewPager viewPager)
		{
			var adapter = viewPager.Adapter;
			if (adapter == null)
				throw new System.ArgumentException ("ViewPager does not have a PagerAdapter set");
			if (_pager != null)
				_pager.PageSelected -= OnPageSelected;
			_pager = viewPager;
			_pager.PageSelected += OnPageSelected;
			_tabs.Clear ();
			_strip.RemoveAllViews ();
			_selected = null;
			for (var i = 0; i < adapter.Count; i++) {
				var tab = new Tab (this, i);
				tab.Text = adapter.GetPageTitleFormatted (i);
				_tabs.Add (tab);
				_strip.AddView (tab.View);
				tab.UpdateView ();
			}
			SetOnTabSelectedListener (new ViewPagerOnTabSelectedListener (viewPager));
			if (_tabs.Count > 0)
				SelectTab (_tabs [System.Math.Clamp (viewPager.CurrentItem, 0, _tabs.Count - 1)]);
		}

		void OnPageSelected (object sender, ViewPager.PageSelectedEventArgs e)
		{
			var tab = GetTabAt (e.Position);
			if (tab != null && tab != _selected)
				SelectTab (tab);
		}

		void SelectTab (Tab tab)
		{
			if (tab == _selected) {
				_listener?.OnTabReselected (tab);
				return;
			}
			var old = _selected;
			_selected = tab;
			old?.UpdateView ();
			tab.UpdateView ();
			if (old != null)
				_listener?.OnTabUnselected (old);
			_listener?.OnTabSelected (tab);
		}

		public sealed class Tab : Java.Lang.Object
		{
			readonly TabLayout _parent;
			internal readonly TextView View;

			internal Tab (TabLayout parent, int position)
			{
				_parent = parent;
				Position = position;
				View = new TextView (parent.Context);
				View.Click += (sender, e) => Select ();
			}

			public int Position { get; private set; }

			public ICharSequence Text { get; internal set; }

			public Drawable Icon { get; private set; }

			/// <summary>
			/// The icon is kept but never shown, since each tab's view is a plain text view; the
			/// support library shows the icon in the tab.
			/// </summary>
			public Tab SetIcon (Drawable icon)
			{
				Icon = icon;
				return this;
			}

			public void Select ()
			{
				_parent.SelectTab (this);
			}

			internal void UpdateView ()
			{
				View.Text = Text?.ToString ();
				var color = _parent._selected == this ? _parent._selectedTextColor : _parent._normalTextColor;
				if (color != null)
					View.SetTextColor (new Android.Graphics.Color (color.Value));
			}
		}

		public interface IOnTabSelectedListener
		{
			void OnTabReselected (Tab tab);
			void OnTabSelected (Tab tab);
			void OnTabUnselected (Tab tab);
		}

		public class ViewPagerOnTabSelectedListener : Java.Lang.Object, IOnTabSelectedListener
		{
			readonly ViewPager _viewPager;

			public ViewPagerOnTabSelectedListener (ViewPager viewPager)
			{
				_viewPager = viewPager;
			}

			public virtual void OnTabReselected (Tab tab)
			{
			}

			public virtual void OnTabSelected (Tab tab)
			{
				_viewPager.CurrentItem = tab.Position;
			}

			public virtual void OnTabUnselected (Tab tab)
			{
			}
		}
	}
}
