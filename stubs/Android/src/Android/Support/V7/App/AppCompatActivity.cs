// Stand-in for Android.Support.V7.App.AppCompatActivity (Android Support library v7): a fragment
// activity with the support action bar.
using Android.Support.V4.App;

namespace Android.Support.V7.App
{
	public class AppCompatActivity : FragmentActivity
	{
		ActionBar _actionBar;

		public ActionBar SupportActionBar {
			get { return _actionBar ?? (_actionBar = new ActionBar (this)); }
		}
	}
}
