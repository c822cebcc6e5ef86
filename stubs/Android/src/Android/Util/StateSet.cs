// Stand-in for Android.Util.StateSet (Android host): state sets of drawables; the wildcard matches any state.
using System.Collections.Generic;

namespace Android.Util
{
	public static class StateSet
	{
		public static IList<int> WildCard {
			get { return new int[0]; }
		}
	}
}
