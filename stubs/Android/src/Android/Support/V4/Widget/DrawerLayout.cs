// Stand-in for Android.Support.V4.Widget.DrawerLayout (Android Support library v4): a content view (the
// first child) and drawers (the children after it, the first for the start edge, the last for the
// end); a closed drawer is invisible, and opening or closing one tells the drawer listener.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
	public class DrawerLayout : ViewGroup
	{
		const int StateIdle = 0, StateSettling = 2;
		const int AbsoluteGravityMask = 7, GravityRight = 5, GravityEnd = 0x00800005;

		IDrawerListener _listener;

		public DrawerLayout (Context context) : base (context)
		{
		}

		public DrawerLayout (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public void SetDrawerListener (IDrawerListener listener)
		{
			_listener = listener;
		}

		protected override void OnViewAdded (Android.Views.View child)
		{
			base.OnViewAdded (child);
			if (IndexOfChild (child) > 0)
				child.Visibility = ViewStates.Invisible;
		}

		Android.Views.View FindDrawer (int gravity)
		{
			if (ChildCount < 2)
				throw new System.ArgumentException ("No drawer view found with gravity " + gravity);
			var end = (gravity & GravityEnd) == GravityEnd || (gravity & AbsoluteGravityMask) == GravityRight;
			return GetChildAt (end ? ChildCount - 1 : 1);
		}

		public bool IsDrawerOpen (int drawerGravity)
		{
			return FindDrawer (drawerGravity).Visibility == ViewStates.Visible;
		}

		public void OpenDrawer (int gravity)
		{
			Move (FindDrawer (gravity), true);
		}

		public void CloseDrawer (int gravity)
		{
			Move (FindDrawer (gravity), false);
		}

		void Move (Android.Views.View drawer, bool open)
		{
			if ((drawer.Visibility == ViewStates.Visible) == open)
				return;
			_listener?.OnDrawerStateChanged (StateSettling);
			drawer.Visibility = open ? ViewStates.Visible : ViewStates.Invisible;
			_listener?.OnDrawerSlide (drawer, open ? 1f : 0f);
			if (open)
				_listener?.OnDrawerOpened (drawer);
			else
				_listener?.OnDrawerClosed (drawer);
			_listener?.OnDrawerStateChanged (StateIdle);
		}

		public interface IDrawerListener
		{
			void OnDrawerClosed (Android.Views.View drawerView);
			void OnDrawerOpened (Android.Views.View drawerView);
			void OnDrawerSlide (Android.Views.View drawerView, float slideOffset);
			void OnDrawerStateChanged (int newState);
		}
	}
}
