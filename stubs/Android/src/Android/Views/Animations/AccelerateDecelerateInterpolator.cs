// Stand-in for Android.Views.Animations.AccelerateDecelerateInterpolator (Android host): slow, fast, slow.
using System;

namespace Android.Views.Animations
{
	public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
	{
		public float GetInterpolation (float input)
		{
			return (float)(Math.Cos ((input + 1) * Math.PI) / 2.0) + 0.5f;
		}
	}
}
