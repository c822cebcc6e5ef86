// Stand-in for Android.Widget.Spinner (Android host): a drop-down choice showing the selected adapter row.
// A change of selection raises ItemSelected afterwards (on the main thread when there is one), as on Android;
// the device picks row N with SetSelection, or taps it and picks an item of the dialog it shows (dialog mode).
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class Spinner : AdapterView
	{
		int _selected = InvalidPosition, _reported = InvalidPosition;
		bool _posted;

		public Spinner (Context context) : base (context)
		{
			Clickable = true;
		}

		public Spinner (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Clickable = true;
		}

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public ISpinnerAdapter Adapter {
			get { return (ISpinnerAdapter)RawAdapter; }
			set {
				RawAdapter = value;
				SetSelection (Count > 0 ? 0 : InvalidPosition);
			}
		}

		public void SetSelection (int position)
		{
			_selected = position >= 0 && position < Count ? position : InvalidPosition;
			DataChanged ();
			if (_posted)
				return;
			_posted = true;
			Action report = () => {
				_posted = false;
				if (_selected == _reported)
					return;
				_reported = _selected;
				var handler = ItemSelected;
				if (handler != null && _selected != InvalidPosition)
					handler (this, new ItemSelectedEventArgs (this, ChildCount > 0 ? GetChildAt (0) : null, _selected, RawAdapter.GetItemId (_selected)));
			};
			Looper.PostToMain (report);
		}

		// A tap shows the rows as a list dialog; choosing one selects it.
		public override bool PerformClick ()
		{
			if (!Enabled || Count == 0)
				return false;
			var rows = new string[Count];
			for (var i = 0; i < rows.Length; i++)
				rows [i] = RawAdapter.GetItem (i)?.ToString ();
			var dialog = new Android.App.AlertDialog (Context);
			dialog.SetItems (rows, _selected, (sender, e) => SetSelection (e.Which));
			dialog.Show ();
			return true;
		}

		protected override void LayoutChildren ()
		{
			var old = ChildCount > 0 ? GetChildAt (0) : null;
			RemoveAllViews ();
			if (_selected != InvalidPosition && _selected < Count)
				AddView (ObtainView (_selected, old));
		}
	}
}
