// Stand-in for Android.Text.TextPaint (Android host): the paint text is drawn with.
namespace Android.Text
{
	public class TextPaint : Android.Graphics.Paint
	{
	}
}
