// Stand-in for Android.Graphics.PorterDuff (Android host): how a tint is blended.
namespace Android.Graphics
{
	public class PorterDuff : Java.Lang.Object
	{
		public sealed class Mode : Java.Lang.Object
		{
			public static readonly Mode SrcAtop = new Mode ();

			Mode ()
			{
			}
		}
	}
}
