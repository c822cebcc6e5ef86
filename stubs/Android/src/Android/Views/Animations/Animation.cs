// Stand-in for Android.Views.Animations.Animation (Android host): a change of a view over time. The device draws
// no frames: started on a view, it is initialised with the view's and parent's sizes and, on the main thread
// (at once when there is none), transformed at its start (0) and its end (1) through its interpolator.
using System;
using Android.OS;

namespace Android.Views.Animations
{
	public class Animation : Java.Lang.Object
	{
		bool _cancelled;

		public long Duration { get; set; }
		public bool FillAfter { get; set; }
		public IInterpolator Interpolator { get; set; }

		public virtual void Initialize (int width, int height, int parentWidth, int parentHeight)
		{
		}

		protected virtual void ApplyTransformation (float interpolatedTime, Transformation t)
		{
		}

		public virtual bool WillChangeBounds ()
		{
			return true;
		}

		internal void Start (View view)
		{
			_cancelled = false;
			var parent = view.Parent as View;
			Initialize (view.Width, view.Height, parent == null ? view.Width : parent.Width, parent == null ? view.Height : parent.Height);
			Action run = () => {
				foreach (var time in new[] { 0f, 1f }) {
					if (_cancelled)
						return;
					ApplyTransformation (Interpolator == null ? time : Interpolator.GetInterpolation (time), new Transformation ());
				}
			};
			Looper.PostToMain (run);
		}

		public virtual void Cancel ()
		{
			_cancelled = true;
		}
	}
}
