// Stand-in for Android.Views.GestureDetector (Android host): turns touches into gestures; a down then an up
// is a single tap.
using Android.Content;

namespace Android.Views
{
	/// <summary>
	/// Any Down followed later by Up counts as a single tap here, whatever the time or movement
	/// between; Android's detector also requires the tap timeout and touch slop.
	/// </summary>
	public class GestureDetector : Java.Lang.Object
	{
		public interface IOnGestureListener
		{
			bool OnDown (MotionEvent e);
			bool OnSingleTapUp (MotionEvent e);
		}

		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
		{
			public virtual bool OnDown (MotionEvent e)
			{
				return false;
			}

			public virtual bool OnSingleTapUp (MotionEvent e)
			{
				return false;
			}
		}

		readonly IOnGestureListener _listener;
		bool _down;

		public GestureDetector (Context context, IOnGestureListener listener)
		{
			_listener = listener;
		}

		public bool OnTouchEvent (MotionEvent e)
		{
			switch (e.Action) {
			case MotionEventActions.Down:
				_down = true;
				return _listener.OnDown (e);
			case MotionEventActions.Up:
				var tap = _down;
				_down = false;
				return tap && _listener.OnSingleTapUp (e);
			case MotionEventActions.Cancel:
				_down = false;
				break;
			}
			return false;
		}
	}
}
