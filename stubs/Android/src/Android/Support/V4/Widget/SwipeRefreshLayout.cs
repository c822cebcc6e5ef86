// Stand-in for Android.Support.V4.Widget.SwipeRefreshLayout (Android Support library v4): a view group
// that, when enabled and not refreshing, turns a downward pull (a touch going down by more than
// PullDistance between Down and Up) into Refreshing and a call of its refresh listener.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
	public class SwipeRefreshLayout : ViewGroup
	{
		const float PullDistance = 200;

		IOnRefreshListener _listener;
		float _downY = float.NaN;

		public SwipeRefreshLayout (Context context) : base (context)
		{
		}

		public SwipeRefreshLayout (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public bool Refreshing { get; set; }

		public int[] ColorSchemeColors { get; private set; }

		public void SetOnRefreshListener (IOnRefreshListener listener)
		{
			_listener = listener;
		}

		public void SetColorSchemeColors (params int[] colors)
		{
			ColorSchemeColors = colors;
		}

		public override bool DispatchTouchEvent (MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down)
				_downY = e.GetY ();
			if (e.Action == MotionEventActions.Up && e.GetY () - _downY > PullDistance && Enabled && !Refreshing) {
				_downY = float.NaN;
				Refreshing = true;
				_listener?.OnRefresh ();
				return true;
			}
			return base.DispatchTouchEvent (e);
		}

		public interface IOnRefreshListener
		{
			void OnRefresh ();
		}
	}
}
