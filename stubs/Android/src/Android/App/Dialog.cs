// Stand-in for Android.App.Dialog (Android host): a window over the screen. Show puts it on its ContextHost's
// Dialogs list (where the device reads it), Dismiss takes it off; a cancelable dialog is cancelled by back
// (and raises CancelEvent).
using System;
using Android.Content;

namespace Android.App
{
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog (Context context) : this (context, 0)
		{
		}

		public Dialog (Context context, int theme)
		{
			Context = context;
			Cancelable = true;
		}

		public Context Context { get; private set; }
		public bool Cancelable { get; private set; }
		public string Title { get; private set; }
		public bool IsShowing { get; private set; }

		public event EventHandler CancelEvent;

		public void SetCancelable (bool flag)
		{
			Cancelable = flag;
		}

		public virtual void SetTitle (string title)
		{
			Title = title;
		}

		public virtual void Show ()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			lock (Context.Host.Dialogs)
				Context.Host.Dialogs.Add (this);
		}

		public virtual void Hide ()
		{
			Dismiss ();
		}

		public virtual void Dismiss ()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			lock (Context.Host.Dialogs)
				Context.Host.Dialogs.Remove (this);
		}

		// Back pressed on the dialog: a cancelable dialog goes away (true), another stays (false).
		public virtual bool Cancel ()
		{
			if (!Cancelable)
				return false;
			Dismiss ();
			CancelEvent?.Invoke (this, EventArgs.Empty);
			return true;
		}
	}
}
