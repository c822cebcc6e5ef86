/*
 * Shows or hides a view with one boolean, hiding it with Gone unless another hidden state is
 * passed.
 */
using Android.Views;

namespace Mirivan.Mobile.eCommunity
{
	public static class View_Extensions
	{	
		public static void SetVisible(this View self, bool visible, ViewStates hiddenState = ViewStates.Gone){
			self.Visibility = visible ? ViewStates.Visible : hiddenState;
		}
	}
}
