/*
 * Adds SearchView helpers that reach its built-in child views by their platform resource names.
 * One puts a tinted search icon into the query field's hint, and the other swaps the close
 * button's image.
 */
using Android.Widget;
using Android.Graphics;
using Android.Text;
using SpannableStringBuilder = Android.Text.SpannableStringBuilder;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Text.Style;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.eCommunity
{
	public static class SearchView_Extensions
	{	
		public static void SetIconColor(this SearchView self, Color color){
			var resources = self.Context.Resources;
			// The query field has no public id here, so its id is looked up by the platform name
			// "search_src_text".
			var autoComplete = self.FindViewById<EditText> (resources.GetIdentifier ("android:id/search_src_text", null, null)) as TextView;

			Drawable drawable = resources.GetDrawable (Resource.Drawable.ic_action_action_search);
			drawable.SetColorFilter (color, PorterDuff.Mode.SrcAtop);
			// The icon is sized to 1.25 times the field's text size, so a 40 px text size gives a
			// 50 by 50 icon.
			int textSize = (int)(autoComplete.TextSize * 1.25f);
			drawable.SetBounds (0, 0, textSize, textSize);

			var ssb = new SpannableStringBuilder ("   ");
			// Of the three spaces, only the middle one, range 1 to 2, is drawn as the icon,
			// leaving one space of padding on each side.
			ssb.SetSpan (new ImageSpan (drawable), 1, 2, SpanTypes.ExclusiveExclusive);
			autoComplete.HintFormatted = ssb;
		}

		public static void SetCloseIcon(this SearchView self, int drId){
			var resources = self.Context.Resources;
			// The close button is found the same way, through its platform name
			// "search_close_btn", and then gets the drawable passed as drId.
			var closeAction = self.FindViewById<ImageView> (resources.GetIdentifier ("android:id/search_close_btn", null, null));
			var cancelIcon = resources.GetDrawable (drId);
			closeAction.SetImageDrawable (cancelIcon);
		}
	}
}
