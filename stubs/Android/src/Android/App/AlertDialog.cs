// Stand-in for Android.App.AlertDialog (Android host): a dialog with a title, a message and up to three buttons
// (positive, negative, neutral), or a list of items. Shown, it has a Button view per button (GetButton) whose
// click listener runs the handler and dismisses the dialog, unless the app replaced it (a Click handler, as
// Xamarin sets it); the device clicks one with Click(which) or Click(text) (through its view once shown), or
// an item with ClickItem: the handler runs and the dialog is dismissed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class AlertDialog : Dialog
	{
		class ButtonInfo
		{
			public string Text;
			public EventHandler<DialogClickEventArgs> Handler;
			public IDialogInterfaceOnClickListener Listener;
			public Button View;
		}

		class ButtonListener : Java.Lang.Object, View.IOnClickListener
		{
			readonly AlertDialog _dialog;
			readonly int _which;

			public ButtonListener (AlertDialog dialog, int which)
			{
				_dialog = dialog;
				_which = which;
			}

			public void OnClick (View v)
			{
				_dialog.Press (_which);
			}
		}

		readonly SortedDictionary<int, ButtonInfo> _buttons = new SortedDictionary<int, ButtonInfo> ();

		public AlertDialog (Context context) : base (context)
		{
		}

		public AlertDialog (Context context, int theme) : base (context, theme)
		{
		}

		public string Message { get; private set; }

		EventHandler<DialogClickEventArgs> _itemHandler;

		// The choices of a list dialog (a ListPreference's) and the checked one (-1 for none).
		public string[] Items { get; private set; }
		public int CheckedItem { get; private set; }

		internal void SetItems (string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
		{
			Items = items;
			CheckedItem = checkedItem;
			_itemHandler = handler;
		}

		// Chooses item N of a list dialog: its handler runs and the dialog is dismissed.
		public bool ClickItem (int which)
		{
			if (Items == null || which < 0 || which >= Items.Length)
				return false;
			CheckedItem = which;
			if (_itemHandler != null)
				_itemHandler (this, new DialogClickEventArgs (which));
			Dismiss ();
			return true;
		}

		public virtual void SetMessage (string message)
		{
			Message = message;
		}

		public void SetButton (int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
		{
			_buttons [whichButton] = new ButtonInfo { Text = text, Handler = handler };
		}

		public void SetButton (int whichButton, string text, IDialogInterfaceOnClickListener listener)
		{
			_buttons [whichButton] = new ButtonInfo { Text = text, Listener = listener };
		}

		// The button's view once the dialog has been shown, else null (as on Android).
		public Button GetButton (int whichButton)
		{
			ButtonInfo button;
			return _buttons.TryGetValue (whichButton, out button) ? button.View : null;
		}

		public override void Show ()
		{
			foreach (var button in _buttons) {
				if (button.Value.View == null) {
					var view = new Button (Context) { Text = button.Value.Text };
					view.SetOnClickListener (new ButtonListener (this, button.Key));
					button.Value.View = view;
				}
			}
			base.Show ();
		}

		// The buttons' kinds, positive first.
		public IEnumerable<int> Buttons {
			get { return _buttons.Keys.Reverse (); }
		}

		public string GetButtonText (int whichButton)
		{
			ButtonInfo button;
			return _buttons.TryGetValue (whichButton, out button) ? (button.View == null ? button.Text : button.View.Text) : null;
		}

		// Clicks a visible button; false when there is none of that kind.
		public bool Click (int whichButton)
		{
			ButtonInfo button;
			if (!_buttons.TryGetValue (whichButton, out button) || (button.View != null && button.View.Visibility != ViewStates.Visible))
				return false;
			if (button.View != null)
				button.View.PerformClick ();
			else
				Press (whichButton);
			return true;
		}

		void Press (int whichButton)
		{
			var button = _buttons [whichButton];
			if (button.Handler != null)
				button.Handler (this, new DialogClickEventArgs (whichButton));
			if (button.Listener != null)
				button.Listener.OnClick (this, whichButton);
			Dismiss ();
		}

		public bool Click (string text)
		{
			var found = _buttons.Where (b => GetButtonText (b.Key) == text).Select (b => (int?)b.Key).FirstOrDefault ();
			return found != null && Click (found.Value);
		}

		public class Builder : Java.Lang.Object
		{
			readonly Context _context;
			readonly int _theme;
			readonly List<Action<AlertDialog>> _steps = new List<Action<AlertDialog>> ();

			public Builder (Context context) : this (context, 0)
			{
			}

			public Builder (Context context, int theme)
			{
				_context = context;
				_theme = theme;
			}

			Builder Step (Action<AlertDialog> step)
			{
				_steps.Add (step);
				return this;
			}

			public Builder SetCancelable (bool cancelable) { return Step (d => d.SetCancelable (cancelable)); }
			public Builder SetTitle (string title) { return Step (d => d.SetTitle (title)); }
			public Builder SetMessage (string message) { return Step (d => d.SetMessage (message)); }

			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler)
			{
				return Step (d => d.SetButton ((int)DialogButtonType.Positive, text, handler));
			}

			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler)
			{
				return Step (d => d.SetButton ((int)DialogButtonType.Negative, text, handler));
			}

			public Builder SetNeutralButton (string text, EventHandler<DialogClickEventArgs> handler)
			{
				return Step (d => d.SetButton ((int)DialogButtonType.Neutral, text, handler));
			}

			public AlertDialog Create ()
			{
				var dialog = new AlertDialog (_context, _theme);
				foreach (var step in _steps)
					step (dialog);
				return dialog;
			}

			public AlertDialog Show ()
			{
				var dialog = Create ();
				dialog.Show ();
				return dialog;
			}
		}
	}
}
