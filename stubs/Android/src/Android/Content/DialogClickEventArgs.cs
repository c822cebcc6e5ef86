// Stand-in for Android.Content.DialogClickEventArgs (Android host): which dialog button was clicked.
using System;

namespace Android.Content
{
	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which)
		{
			Which = which;
		}

		public int Which { get; private set; }
	}
}
