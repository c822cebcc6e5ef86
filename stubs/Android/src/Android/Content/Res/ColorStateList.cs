// Stand-in for Android.Content.Res.ColorStateList (Android host): a colour per view state; the first whose
// states match wins.
namespace Android.Content.Res
{
	public class ColorStateList : Java.Lang.Object
	{
		readonly int[][] _states;
		readonly int[] _colors;

		public ColorStateList (int[][] states, int[] colors)
		{
			_states = states;
			_colors = colors;
		}

		public int DefaultColor {
			get { return _colors.Length == 0 ? 0 : _colors [_colors.Length - 1]; }
		}
	}
}
