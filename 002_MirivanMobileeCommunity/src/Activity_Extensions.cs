/*
 * Extension methods for AppCompatActivity. One darkens an action-bar colour to use as the
 * status-bar colour, on Lollipop and later only. The other adds a support fragment to a container
 * view in one committed transaction.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Support.V4.App;
using Android.Util;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class Activity_Extensions
	{
		public static void SetStatusColorWithActionBarColor(this AppCompatActivity self, Android.Graphics.Color actionBarColor)
		{
			if(Device.RunLollipopOrHigher())
			{
				float[] hsv = new float[3];
				Color.ColorToHSV(actionBarColor, hsv);
				// Scaling the HSV value by 0.7 darkens the colour but keeps its hue and
				// saturation; for example, a value of 1.0 becomes 0.7.
				hsv[2] *= 0.7f;
				self.Window.SetStatusBarColor(Android.Graphics.Color.HSVToColor(hsv));
			}
		}

		public static void DisplayFragment(this AppCompatActivity self, Android.Support.V4.App.Fragment fragment, int containerId)
		{
			var transaction = self.SupportFragmentManager.BeginTransaction();
			transaction.Add(containerId, fragment);
			transaction.Commit();
		}
	}
}
