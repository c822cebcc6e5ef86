/*
 * Shows one credits image inside a ScrollView, built in code with no layout file, with the
 * splash-screen background colour behind it.
 */
using Android.OS;
using Android.Views;
using Android.Content;
using System.Reactive.Linq;
using Android.Widget;
using System.Reactive;
using ReactiveUI;
using Android.Support.V7.Widget;
using System.Reactive.Subjects;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.eCommunity
{
	public class CreditsFragment : BaseFragment
	{

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var ret = new ScrollView(this.Activity);
			var img = new ImageView(this.Activity);
			img.SetBackgroundColor(AResource.Color.SplaschscreenBackground.ToAndroidColor());
			img.SetImageResource(AResource.Drawable.Credits);
			img.SetAdjustViewBounds(true);
			// -1 is MATCH_PARENT for width and height. With adjusted view bounds the image keeps
			// its aspect ratio, and the ScrollView scrolls when the image is taller than the
			// screen.
			img.LayoutParameters = new FrameLayout.LayoutParams(-1, -1);
			ret.AddView(img);

			return ret;
		}
	}
}
