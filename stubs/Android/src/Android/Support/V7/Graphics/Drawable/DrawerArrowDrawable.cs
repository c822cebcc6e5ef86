// Stand-in for Android.Support.V7.Graphics.Drawable.DrawerArrowDrawable (Android Support library v7): the
// drawer icon that turns from a hamburger (progress 0) into an arrow (progress 1); keeps its progress.
using Android.Content;
using Android.Graphics;

namespace Android.Support.V7.Graphics.Drawable
{
	public class DrawerArrowDrawable : Android.Graphics.Drawables.Drawable
	{
		public DrawerArrowDrawable (Context context)
		{
		}

		public bool SpinEnabled { get; set; }

		public float Progress { get; set; }

		public override void Draw (Canvas canvas)
		{
		}

		public override int Opacity {
			get { return -3; }
		}

		public override void SetAlpha (int alpha)
		{
		}

		public override void SetColorFilter (ColorFilter colorFilter)
		{
		}
	}
}
