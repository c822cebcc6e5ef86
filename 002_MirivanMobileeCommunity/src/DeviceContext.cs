/*
 * Carries the current Android Activity for code that needs a platform context.
 */
using Android.App;

namespace Mirivan.Mobile.eCommunity
{
	public class DeviceContext
	{
		public Activity Activity {
			get;
			set;
		}
	}
}
