// Stand-in for Android.Views.MotionEvent (Android host): a touch at a point; the device makes them with Obtain.
namespace Android.Views
{
	public sealed class MotionEvent : Java.Lang.Object
	{
		readonly float _x, _y;

		MotionEvent (MotionEventActions action, float x, float y)
		{
			Action = action;
			_x = x;
			_y = y;
		}

		public static MotionEvent Obtain (long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
		{
			return new MotionEvent (action, x, y);
		}

		public MotionEventActions Action { get; private set; }

		public float GetX ()
		{
			return _x;
		}

		public float GetY ()
		{
			return _y;
		}
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3
	}
}
