/*
 * Converts a CVColor to an Android Color and caches the result in a static dictionary keyed by the
 * colour's CSS string, so equal colours are built only once.
 */
using System.Collections.Generic;
using Android.Graphics;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class CVColor_extensions
	{
		static Dictionary<string,Android.Graphics.Color> _memory = new Dictionary<string, Android.Graphics.Color>();

		public static Android.Graphics.Color ToAndroidColor(this CVColor self)
		{	
			if (_memory.ContainsKey (self.ToCSSColor ()))
				return (Android.Graphics.Color)_memory[self.ToCSSColor()];
			// The Android Color constructor takes red, green, blue and alpha, in that order.
			var c = new Android.Graphics.Color(self.Red, self.Green, self.Blue, self.Alpha);
			_memory.Add (self.ToCSSColor (), c);

			return c;
		}
	}
}
