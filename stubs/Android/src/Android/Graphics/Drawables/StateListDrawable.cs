// Stand-in for Android.Graphics.Drawables.StateListDrawable (Android host): a drawable per view state; the first
// whose states match wins.
using System.Collections.Generic;
using System.Linq;

namespace Android.Graphics.Drawables
{
	public class StateListDrawable : Drawable
	{
		readonly List<KeyValuePair<int[], Drawable>> _states = new List<KeyValuePair<int[], Drawable>> ();

		public void AddState (int[] stateSet, Drawable drawable)
		{
			_states.Add (new KeyValuePair<int[], Drawable> (stateSet, drawable));
		}

		// The drawable shown for a set of view states.
		public Drawable Current (params int[] state)
		{
			return _states.Where (s => s.Key.All (state.Contains)).Select (s => s.Value).FirstOrDefault ();
		}

		public override int Opacity {
			get { return -3; }
		}

		public override void Draw (Canvas canvas)
		{
			var current = Current ();
			if (current != null) {
				current.SetBounds (Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Bottom);
				current.Draw (canvas);
			}
		}

		public override void SetAlpha (int alpha)
		{
		}

		public override void SetColorFilter (ColorFilter colorFilter)
		{
		}
	}
}
