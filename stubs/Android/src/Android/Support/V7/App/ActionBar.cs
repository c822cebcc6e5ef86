// Stand-in for Android.Support.V7.App.ActionBar (Android Support library v7): the bar at the top of an
// activity; keeps its title, visibility, display options (home as up, custom view), home indicator,
// background and navigation tabs, and calls the tab listeners when a tab is selected.
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Java.Lang;

namespace Android.Support.V7.App
{
	public class ActionBar : Java.Lang.Object
	{
		public const int NavigationModeStandard = 0;
		public const int NavigationModeTabs = 2;
		public const int DisplayHomeAsUp = 4;
		public const int DisplayShowCustom = 16;

		readonly AppCompatActivity _activity;
		readonly List<Tab> _tabs = new List<Tab> ();
		Tab _selected;

		internal ActionBar (AppCompatActivity activity)
		{
			_activity = activity;
			IsShowing = true;
		}

		public ICharSequence TitleFormatted { get; set; }

		public string Title {
			get { return TitleFormatted?.ToString (); }
			set { TitleFormatted = value == null ? null : new Java.Lang.String (value); }
		}

		public bool IsShowing { get; private set; }

		public int DisplayOptions { get; set; }

		public bool HomeButtonEnabled { get; private set; }

		public Drawable HomeAsUpIndicator { get; private set; }

		public Drawable Background { get; private set; }

		/// <summary>
		/// NavigationMode is only stored here. Tabs are selected and their listeners called in any
		/// mode, whereas the real bar, outside NavigationModeTabs, only remembers the tab's
		/// position.
		/// </summary>
		public int NavigationMode { get; set; }

		/// <summary>
		/// Only the IsShowing flag changes here; the real bar also hides its view.
		/// </summary>
		public void Hide ()
		{
			IsShowing = false;
		}

		public void Show ()
		{
			IsShowing = true;
		}

		public void SetDisplayHomeAsUpEnabled (bool showHomeAsUp)
		{
			SetDisplayOption (DisplayHomeAsUp, showHomeAsUp);
		}

		public void SetDisplayShowCustomEnabled (bool showCustom)
		{
			SetDisplayOption (DisplayShowCustom, showCustom);
		}

		void SetDisplayOption (int option, bool on)
		{
			DisplayOptions = on ? DisplayOptions | option : DisplayOptions & ~option;
		}

		public void SetHomeButtonEnabled (bool enabled)
		{
			HomeButtonEnabled = enabled;
		}

		public void SetHomeAsUpIndicator (Drawable indicator)
		{
			HomeAsUpIndicator = indicator;
		}

		public void SetHomeAsUpIndicator (int resId)
		{
			HomeAsUpIndicator = resId == 0 ? null : _activity.Resources.GetDrawable (resId);
		}

		public void SetBackgroundDrawable (Drawable background)
		{
			Background = background;
		}

		public int TabCount {
			get { return _tabs.Count; }
		}

		public Tab GetTabAt (int index)
		{
			return _tabs [index];
		}

		public Tab SelectedTab {
			get { return _selected; }
		}

		public Tab NewTab ()
		{
			return new Tab (this);
		}

		public void AddTab (Tab tab)
		{
			tab.Position = _tabs.Count;
			_tabs.Add (tab);
			if (_selected == null)
				SelectTab (tab);
		}

		public void RemoveAllTabs ()
		{
			_tabs.Clear ();
			_selected = null;
		}

		public void SelectTab (Tab tab)
		{
			var transaction = _activity.SupportFragmentManager.BeginTransaction ();
			if (_selected == tab) {
				tab?.Listener?.OnTabReselected (tab, transaction);
			} else {
				var old = _selected;
				_selected = tab;
				old?.Listener?.OnTabUnselected (old, transaction);
				tab?.Listener?.OnTabSelected (tab, transaction);
			}
			if (!transaction.IsEmpty)
				transaction.Commit ();
		}

		public class Tab : Java.Lang.Object
		{
			readonly ActionBar _bar;

			internal Tab (ActionBar bar)
			{
				_bar = bar;
				Position = -1;
			}

			public int Position { get; internal set; }

			public string Text { get; private set; }

			internal ITabListener Listener { get; private set; }

			public Tab SetText (string text)
			{
				Text = text;
				return this;
			}

			public Tab SetTabListener (ITabListener listener)
			{
				Listener = listener;
				return this;
			}

			public void Select ()
			{
				_bar.SelectTab (this);
			}
		}

		public interface ITabListener
		{
			void OnTabReselected (Tab tab, FragmentTransaction ft);
			void OnTabSelected (Tab tab, FragmentTransaction ft);
			void OnTabUnselected (Tab tab, FragmentTransaction ft);
		}
	}
}
