// Stand-in for Android.Widget.ProgressBar (Android host): a spinner or bar; keeps its progress and maximum.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context)
		{
			Max = 100;
		}

		public ProgressBar (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Max = 100;
		}

		public int Max { get; set; }
		public int Progress { get; set; }
		public bool Indeterminate { get; set; }
	}
}
