// Stand-in for Android.Views.ViewPropertyAnimator (Android host): animates a view's alpha. The device draws no
// frames, so Start sets the final value (on the main thread when there is one).
using Android.OS;

namespace Android.Views
{
	public class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View _view;
		float? _alpha;

		internal ViewPropertyAnimator (View view)
		{
			_view = view;
		}

		public long Duration { get; private set; }

		public ViewPropertyAnimator Alpha (float value)
		{
			_alpha = value;
			return this;
		}

		public ViewPropertyAnimator SetDuration (long duration)
		{
			Duration = duration;
			return this;
		}

		public void Start ()
		{
			var alpha = _alpha;
			_alpha = null;
			if (alpha == null)
				return;
			Looper.PostToMain (() => _view.Alpha = alpha.Value);
		}
	}
}
