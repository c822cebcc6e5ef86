/*
 * Builds the rows of a filter list, with a section layout for headers and an option layout,
 * carrying an image, for options, reusing a recycled view only when its Tag shows the same layout
 * type. Each row follows its filter's Title, and options also follow Image, through subscriptions
 * kept per view and disposed before that view is bound again, so a recycled row stops tracking its
 * previous filter. Colors come from each filter's design view model and can then be adjusted
 * through the static Customize hooks, which are shared by every FilterAdapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    public class FilterAdapter : BaseFiltersAdapter
    {
        /// <summary>
        /// Static hooks set once for all instances; a hook left null keeps the design view model's
        /// styling.
        /// </summary>
        public class Customize
        {
            static public Func<Color, Color> ConfigureBackgroundColor;
            static public Func<Color, Color> ConfigureTextColor;

            static public Func<TextView, TextView> ConfigureTextView;
            static public Func<TextView, TextView> ConfigureInvertTextView;
        }

        /// <summary>
        /// Stored in a row view's Tag to record which layout it was inflated from.
        /// </summary>
        static private int TYPE_SECTION = 0;
        static private int TYPE_OPTION = 1;

        private IDesignViewModel _designVM;

        private readonly Dictionary<View, IDisposable> _imageSubscriptions = new Dictionary<View, IDisposable>();
        private readonly Dictionary<View, IDisposable> _titleSubscriptions = new Dictionary<View, IDisposable>();

        /// <summary>
        /// Disposes and forgets the subscription held for a view; with a null view, meaning nothing
        /// was recycled, or no entry, it does nothing.
        /// </summary>
        private void DisposeSubscription(Dictionary<View, IDisposable> subscriptions, View key)
        {
            IDisposable old;
            if (key != null && subscriptions.TryGetValue(key, out old)) {
                old.Dispose();
                subscriptions.Remove(key);
            }
        }

		public FilterAdapter() : base() {
			_designVM = DI.GetService<IDesignViewModel>();
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView;

			// Cleared before rebinding so callbacks from the filter this view last showed cannot
			// overwrite its title or image.
			DisposeSubscription(_imageSubscriptions, convertView);
			DisposeSubscription(_titleSubscriptions, convertView);

			var fivm = Filters.ElementAt(position);

			if (fivm.IsAnOption) {
				// A recycled view of the other type is not reused; a new one is inflated, so
				// section and option layouts never mix.
				if (convertView == null || (int) convertView.Tag != TYPE_OPTION) {
                    view = Inflater.Inflate(Resource.Layout.adapter_filter_option, null);
					view.Tag = TYPE_OPTION;
				}

				var imageview = view.FindViewById<ImageView>(Resource.Id.imageview);

                if (fivm is FilterInfoCustomPeriodViewModel) {
                    // Invisible, not Gone, keeps the image's space so custom-period text lines up
                    // with the other options.
                    imageview.Visibility = ViewStates.Invisible;
                } else {
    				imageview.Visibility = ViewStates.Visible;

                    _imageSubscriptions[view] = fivm
                        .WhenAnyValue(vm => vm.Image)
                        .Subscribe(image => {
                            // WhenAnyValue emits the current Image at once, so the image is set
                            // now and again on each change.
                            ImageViewTool.SetImageCVImage(fivm.Image, imageview);
                        });
                }
			} else {
				if (convertView == null || (int) convertView.Tag != TYPE_SECTION) {
                    view = Inflater.Inflate(Resource.Layout.adapter_filter_section, null);
					view.Tag = TYPE_SECTION;
				}
			}

			var textview = view.FindViewById<TextView>(Resource.Id.textview);

			_titleSubscriptions[view] = fivm
				.WhenAnyValue(vm => vm.Title)
				.Subscribe(title => {
					// Title changes may arrive off the UI thread, so the text is set through the
					// dispatcher.
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						textview.Text = title;
					});
				});

			// Base colors first; the Customize hooks below may override them for the row's type.
			textview.SetTextColor(fivm.DesignViewModel.TextColor.ToAndroidColor());
			view.SetBackgroundColor(fivm.DesignViewModel.BackgroundColor.ToAndroidColor());

            if ((int) view.Tag == TYPE_OPTION) { // If the view is a Map Filter, it has a transparent backgroundColor and we need a customization even in case of simple View
                if (Customize.ConfigureTextView != null) {
                    textview = Customize.ConfigureTextView(textview);
                }
                if (Customize.ConfigureBackgroundColor != null) {
                    view.SetBackgroundColor(Customize.ConfigureBackgroundColor(fivm.DesignViewModel.BackgroundColor.ToAndroidColor()));
                }
            } else {
                // Section rows use the inverted text hook, and ConfigureTextColor receives the
                // design background color and its result becomes the row background.
                if (Customize.ConfigureInvertTextView != null) {
                    textview = Customize.ConfigureInvertTextView(textview);
                }
                if (Customize.ConfigureTextColor != null) {
                    view.SetBackgroundColor(Customize.ConfigureTextColor(fivm.DesignViewModel.BackgroundColor.ToAndroidColor()));
                }
            }

            return view;
		}
    }
}
