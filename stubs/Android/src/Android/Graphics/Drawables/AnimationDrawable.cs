// Stand-in for Android.Graphics.Drawables.AnimationDrawable (Android host): frames shown in turn (an
// <animation-list> drawable resource); keeps whether it runs.
using System.Collections.Generic;

namespace Android.Graphics.Drawables
{
	public class AnimationDrawable : Drawable
	{
		readonly List<Drawable> _frames = new List<Drawable> ();

		public bool IsRunning { get; private set; }

		public void AddFrame (Drawable frame, int duration)
		{
			_frames.Add (frame);
		}

		public void Start ()
		{
			IsRunning = true;
		}

		public override int Opacity {
			get { return -3; }
		}

		public override void Draw (Canvas canvas)
		{
		}

		public override void SetAlpha (int alpha)
		{
		}

		public override void SetColorFilter (ColorFilter colorFilter)
		{
		}
	}
}
