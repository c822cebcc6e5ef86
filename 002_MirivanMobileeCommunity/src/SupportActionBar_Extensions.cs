/*
 * Adds a parameterless SetTextColor extension to the AppCompat action bar; its body performs no
 * operations.
 */
using AppCompatActionBar = Android.Support.V7.App.ActionBar;
using Android.Widget;
using Android.Text;
using Android.Text.Style;

namespace Mirivan.Mobile.eCommunity
{
	public static class SupportActionBar_Extensions
	{

		public static void SetTextColor(this AppCompatActionBar self) {
		}
	}
}
