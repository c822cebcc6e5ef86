/*
 * A row holder for a saved offline form that shows its title, date, send icon and a selection
 * circle. Tapping the icon frame sends the form, and tapping the circle toggles selection. Each
 * bind first tears down the previous click handlers and subscription, then subscribes to
 * IsSelected so the circle flips between its checked and unchecked drawables. The adapter also
 * calls TearDownBindings when the row is recycled.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Mirivan.Mobile.Toolkit;
using System.Collections.Generic;
using ReactiveUI;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Util;
using Android.Content;

namespace Mirivan.Mobile.eCommunity
{
	class OfflineFormViewHolder : RecyclerView.ViewHolder
	{
		private TextView _titleTextView, _dateTextView;
		private ImageView _iconImageView, _checkedImageView;
		private FrameLayout _iconFrameLayout;
		private OfflineFormViewModel _viewmodel;
		private List <IDisposable> _subs;
		/// <summary>
		/// Built once per holder and reused for every bind and flip.
		/// </summary>
		private Drawable _checkedIcon, _uncheckedIcon;

		public OfflineFormViewHolder (View itemView, Context context) : base (itemView)
		{
			_titleTextView = itemView.FindViewById <TextView> (Resource.Id.title_textview);
			_dateTextView = itemView.FindViewById <TextView> (Resource.Id.date_textview);
			_iconImageView = itemView.FindViewById <ImageView> (Resource.Id.icon_imageview);
			_checkedImageView = itemView.FindViewById <ImageView> (Resource.Id.checked_imageview);
			_iconFrameLayout = itemView.FindViewById <FrameLayout> (Resource.Id.icon_framelayout);

			var rawCheckedIcon = ItemView.Context.GetDrawable (Resource.Drawable.ic_done_white_48dp);
			var borderSize = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 6, ItemView.Context.Resources.DisplayMetrics);
			var circleSize = (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, 48, context.Resources.DisplayMetrics);
			// Both are 48 dp grey circles; the checked one carries the tick icon with a 6 dp
			// border, the unchecked one is empty.
			_checkedIcon = new CircleDrawable (Color.Gray, circleSize, circleSize, rawCheckedIcon, borderSize);
			_uncheckedIcon = new CircleDrawable (Color.Gray, circleSize, circleSize, null, 0);
		}

		public void ConfigureWithViewModel (OfflineFormViewModel viewmodel)
		{
			// Without this, a recycled holder would gain another click handler per bind and send
			// or toggle several times per tap.
			TearDownBindings ();

			_iconFrameLayout.Click += _iconFrameLayout_Click;
			_checkedImageView.Click += _checkedImageView_Click;

			_viewmodel = viewmodel;

			_titleTextView.Text = viewmodel.Title;
			_dateTextView.Text = viewmodel.FormattedDate;
			ImageViewTool.SetImageCVImage (viewmodel.SendIcon, _iconImageView, null);

			if (viewmodel.IsSelected) {
				_checkedImageView.SetImageDrawable (_checkedIcon);
			} else {
				_checkedImageView.SetImageDrawable (_uncheckedIcon);
			}

			_subs = new List <IDisposable> ();

			// WhenAnyValue also emits the current value on subscribe, so the flip animation runs
			// once on bind with the drawable just set above.
			var sub = viewmodel.WhenAnyValue (vm => vm.IsSelected).Subscribe (selected => {
				var dr = selected ? _checkedIcon : _uncheckedIcon;
				// The change may be observed off the UI thread, so the animation is posted to the
				// UI dispatcher.
				CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
					var anim = new FlipDrawableAnimation (_checkedImageView, dr);
					anim.Duration = 200;
					// FillAfter keeps the view on the animation's final frame once the 200 ms flip
					// ends.
					anim.FillAfter = true;
					_checkedImageView.StartAnimation (anim);
				});
			});

			_subs.Add (sub);

			_titleTextView.SetTextColor (viewmodel.TitleColor.ToAndroidColor());
			_dateTextView.SetTextColor (viewmodel.DateColor.ToAndroidColor());
		}

		public void TearDownBindings ()
		{
			_iconFrameLayout.Click -= _iconFrameLayout_Click;
			_checkedImageView.Click -= _checkedImageView_Click;

			// Null on the first bind and after a teardown, so calling this repeatedly is harmless.
			if (_subs != null) {
				foreach (var sub in _subs) {
					sub.Dispose ();
				}
				_subs.Clear ();
				_subs = null;
			}
		}

		void _iconFrameLayout_Click (object sender, EventArgs e)
		{
			_viewmodel.SendToServer ();
		}

		void _checkedImageView_Click (object sender, EventArgs e)
		{
			_viewmodel.ToggleSelected ();
		}
	}
}
