// Stand-in for Android.App.ProgressDialog (Android host): a dialog with a message and a progress (spinner or
// bar); keeps its style, indeterminate flag, maximum and progress.
using Android.Content;

namespace Android.App
{
	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog (Context context) : base (context)
		{
			Max = 100;
		}

		public ProgressDialog (Context context, int theme) : base (context, theme)
		{
			Max = 100;
		}

		public ProgressDialogStyle Style { get; private set; }
		public bool Indeterminate { get; set; }
		public int Max { get; set; }
		public int Progress { get; set; }

		public void SetProgressStyle (ProgressDialogStyle style)
		{
			Style = style;
		}
	}
}
