// Stand-in for Android.Widget.CompoundButton (Android host): a button with a checked state; a click toggles it
// and a change of state raises CheckedChange.
using System;
using Android.Content;
using Android.Util;

namespace Android.Widget
{
	public abstract class CompoundButton : Button
	{
		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; private set; }
		}

		bool _checked;

		protected CompoundButton (Context context) : base (context)
		{
		}

		protected CompoundButton (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			var attributes = attrs as XmlAttributeSet;
			_checked = attributes != null && attributes.Get ("checked") == "true";
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual bool Checked {
			get { return _checked; }
			set {
				if (_checked == value)
					return;
				_checked = value;
				var handler = CheckedChange;
				if (handler != null)
					handler (this, new CheckedChangeEventArgs (value));
			}
		}

		public virtual void Toggle ()
		{
			Checked = !Checked;
		}

		public override bool PerformClick ()
		{
			// Android toggles even when disabled and returns whether a listener ran; this stub
			// skips disabled buttons and else returns true.
			if (!Enabled)
				return false;
			Toggle ();
			base.PerformClick ();
			return true;
		}
	}
}
