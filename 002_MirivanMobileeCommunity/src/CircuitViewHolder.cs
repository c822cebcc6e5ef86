/*
 * Fills one circuit row of a RecyclerView from a CircuitsSummaryCellViewModel and keeps its
 * preload control in step with the circuit's cache and download state. The constructor looks up
 * every child view once. ConfigureWithViewModel writes the static text, images and colors, then
 * opens two ReactiveUI subscriptions and hooks the preload click. TearDownBindings disposes both
 * subscriptions and unhooks the click. It has to run before the holder is configured again,
 * because ConfigureWithViewModel adds a handler and new subscriptions without removing the earlier
 * ones.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public class CircuitViewHolder : RecyclerView.ViewHolder
    {
		TextView _titleTextview;
		TextView _authorTextview;
		TextView _lengthTextview;
		TextView _themeTextview;
		ImageView _flagImageview;
		TextView _areaDistanceTextview;
		ImageView _difficultyImageview;
		TextView _differenceInHeightTextview;
		TextView _durationTextview;
		TextView _differenceInHeightLabel;
		TextView _durationLabel;
		TextView _difficultyLabel;
		ImageView _locomotionModeImageview;
		LinearLayout _locomationLengthContainer;
		ImageView _thumbnailImageview;
		TextView _betaTextview;
		ImageView _preloadImageview;
		FrameLayout _preloadFramelayout;
		ProgressBar _preloadProgressbar;

		/// <summary>
		/// These two subscriptions are set only between ConfigureWithViewModel and
		/// TearDownBindings, and are null outside that span.
		/// </summary>
		IDisposable _preloadIconSub;
		IDisposable _preloadProgressBarSub;

		/// <summary>
		/// The last bound view model is kept so the click handler can reach its CircuitViewModel.
		/// </summary>
		CircuitsSummaryCellViewModel _viewmodel;
		Context _context;

        public CircuitViewHolder(View itemView, Context context) : base (itemView)
        {
			_context = context;

			_titleTextview = itemView.FindViewById<TextView>(Resource.Id.title_textview);
			_authorTextview = itemView.FindViewById<TextView>(Resource.Id.author_textview);
			_lengthTextview = itemView.FindViewById<TextView>(Resource.Id.length_textview);
			_themeTextview = itemView.FindViewById<TextView>(Resource.Id.theme_textview);
			_flagImageview = itemView.FindViewById<ImageView>(Resource.Id.flag_imageview);

			_areaDistanceTextview = itemView.FindViewById<TextView>(Resource.Id.area_distance_textview);
			_difficultyImageview = itemView.FindViewById<ImageView>(Resource.Id.difficulty_imageview);
			_differenceInHeightTextview = itemView.FindViewById<TextView>(Resource.Id.difference_in_height_textview);
			_durationTextview = itemView.FindViewById<TextView>(Resource.Id.duration_textview);

			_difficultyLabel = itemView.FindViewById<TextView>(Resource.Id.difficulty_label);
			_differenceInHeightLabel = itemView.FindViewById<TextView>(Resource.Id.diffenrece_in_height_label);
			_durationLabel = itemView.FindViewById<TextView>(Resource.Id.duration_label);

			_locomotionModeImageview = itemView.FindViewById<ImageView>(Resource.Id.locomotion_imageview);
			_locomationLengthContainer = itemView.FindViewById<LinearLayout>(Resource.Id.locomation_length_container);

			_preloadImageview = itemView.FindViewById<ImageView>(Resource.Id.preload_imageview);
			_preloadFramelayout = itemView.FindViewById<FrameLayout>(Resource.Id.preload_framelayout);
			_thumbnailImageview = itemView.FindViewById<ImageView>(Resource.Id.thumbnail_imageview);

			_preloadProgressbar = itemView.FindViewById<ProgressBar>(Resource.Id.preload_progressbar);

			_betaTextview = itemView.FindViewById<TextView>(Resource.Id.beta_textview);
			// The rotation is applied once here rather than on each bind, because it does not
			// depend on the circuit and the view keeps it across reuse.
			_betaTextview.Rotation = -45;
		}

		/// <summary>
		/// Each subscription is nulled after disposal, so a second call does nothing. Removing the
		/// click handler is harmless when it was never added.
		/// </summary>
		public void TearDownBindings()
		{
			if (_preloadIconSub != null)
			{
				_preloadIconSub.Dispose();
				_preloadIconSub = null;
			}

			if (_preloadProgressBarSub != null)
			{
				_preloadProgressBarSub.Dispose();
				_preloadProgressBarSub = null;
			}

			_preloadFramelayout.Click -= _preloadFramelayout_Click;
		}

        public void ConfigureWithViewModel(CircuitsSummaryCellViewModel viewmodel)
        {
			_viewmodel = viewmodel;

			var circuit = viewmodel.ProximityElementOfCircuitViewModel.Element;

			_titleTextview.Text = circuit.Title;

			// The author is set to empty text when there is no formatted name, so a reused row
			// does not keep the previous circuit's author.
			if (circuit.DiscoveryViewModel.FormattedAuthorName != null) {
				_authorTextview.TextFormatted = circuit.DiscoveryViewModel.FormattedAuthorName.ToSpannableString();
			} else {
				_authorTextview.Text = "";
			}

			_lengthTextview.Text = circuit.DiscoveryViewModel.FormattedDistance;
			_themeTextview.Text = circuit.DiscoveryViewModel.Theme;

			ImageViewTool.SetImageCVImage(circuit.DiscoveryViewModel.FlagImage, _flagImageview);

			ImageViewTool.SetImageCVImage(circuit.DiscoveryViewModel.DifficultyImage, _difficultyImageview);
			_differenceInHeightTextview.Text = circuit.DiscoveryViewModel.DifferenceInHeightValue;
			_durationTextview.Text = circuit.DiscoveryViewModel.DurationValue;

			_difficultyLabel.Text = circuit.DiscoveryViewModel.DifficultyLabel;
			_differenceInHeightLabel.Text = circuit.DiscoveryViewModel.DifferenceInHeightLabel;
			_durationLabel.Text = circuit.DiscoveryViewModel.DurationLabel;

			// Each value and its label are hidden together when the value is null or whitespace.
			// The else branch has to set them visible again, because a reused holder may have
			// hidden them for an earlier circuit.
			if (string.IsNullOrWhiteSpace(circuit.DiscoveryViewModel.DifferenceInHeightValue)) {
				_differenceInHeightTextview.Visibility = ViewStates.Gone;
				_differenceInHeightLabel.Visibility = ViewStates.Gone;
			} else {
				_differenceInHeightTextview.Visibility = ViewStates.Visible;
				_differenceInHeightLabel.Visibility = ViewStates.Visible;
			}

			if (string.IsNullOrWhiteSpace(circuit.DiscoveryViewModel.DurationValue)) {
				_durationTextview.Visibility = ViewStates.Gone;
				_durationLabel.Visibility = ViewStates.Gone;
			} else {
				_durationTextview.Visibility = ViewStates.Visible;
				_durationLabel.Visibility = ViewStates.Visible;
			}

			ImageViewTool.SetImageCVImage(circuit.DiscoveryViewModel.LocomotionModeImage, _locomotionModeImageview);

			// ArrowImage becomes the background of the locomotion and length container. When it
			// has a TintColor, the color is drawn over the image's opaque pixels (SrcAtop). If
			// ToDrawable returns null, the container keeps whatever background it already had.
			var locomotionMode = circuit.DiscoveryViewModel.ArrowImage;
			var drawable = locomotionMode.ToDrawable();
			if (drawable != null)
			{
				if (locomotionMode.TintColor != null) {
					drawable.SetColorFilter(locomotionMode.TintColor.ToAndroidColor(), PorterDuff.Mode.SrcAtop);
				}
				_locomationLengthContainer.SetBackgroundDrawable(drawable);
			}

			// The thumbnail is cleared first, so an earlier circuit's image is not left in place
			// if the URL load does not set one.
			_thumbnailImageview.SetImageDrawable(null);
			ImageViewTool.SetImageWithUrl(circuit.ThumbnailUrl, _thumbnailImageview);

			_areaDistanceTextview.TextFormatted = viewmodel.GetAreaAndDistance().ToSpannableString();

			_areaDistanceTextview.SetTextColor(circuit.CellAreaAndDistanceColor.ToAndroidColor());
			_authorTextview.SetTextColor(circuit.CellAuthorColor.ToAndroidColor());
			_themeTextview.SetTextColor(circuit.CellThemeColor.ToAndroidColor());
			_lengthTextview.SetTextColor(circuit.DiscoveryViewModel.DistanceTextColor.ToAndroidColor());


			_betaTextview.Text = viewmodel.CircuitViewModel.BetaText;

			if (viewmodel.CircuitViewModel.Beta) {
				_betaTextview.Visibility = ViewStates.Visible;
			} else {
				_betaTextview.Visibility = ViewStates.Gone;
			}

			// WhenAnyValue emits the current CircuitCached value as soon as it subscribes, so the
			// icon is drawn right away on bind and again on each change. Each update is marshalled
			// to the UI thread. A cached circuit shows a lime check; otherwise a sky-blue download
			// arrow is shown.
			_preloadIconSub = 
				circuit.WhenAnyValue(vm => vm.CircuitCached)
					   .Subscribe(circuitCached => 
									CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
						{
							Drawable preloadIcon;
							if (circuitCached) {
								preloadIcon = _context.Resources.GetDrawable(Resource.Drawable.ic_done_white_48dp);							
								preloadIcon.SetColorFilter(Color.LimeGreen, PorterDuff.Mode.SrcAtop);
							} else {
								preloadIcon = _context.Resources.GetDrawable(Resource.Drawable.ic_file_download_white_48dp);
								preloadIcon.SetColorFilter(Color.SkyBlue, PorterDuff.Mode.SrcAtop);
							}	
							// The dp sizes are converted to pixels for the screen density. For
							// example, at density 2.0 the stroke is 6 px and the circle is 48 px
							// wide and tall.
							var stroke = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 3, _context.Resources.DisplayMetrics);
							var width = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 24, _context.Resources.DisplayMetrics);
							var circle = new CircleDrawable(Color.White, width, width, preloadIcon, stroke);
							_preloadImageview.SetImageDrawable(circle);
						}
					));

			// This keeps exactly one of the progress bar and the preload icon visible: the bar
			// while resources are downloading, the icon otherwise.
			_preloadProgressBarSub =
				circuit.WhenAnyValue(vm => vm.IsDownloadingResources)
					.Subscribe(downloading => CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
								_preloadProgressbar.Visibility = downloading ? ViewStates.Visible : ViewStates.Gone;
								_preloadImageview.Visibility = downloading ? ViewStates.Gone : ViewStates.Visible;
							}));

			_preloadFramelayout.Click += _preloadFramelayout_Click;
        }
		/// <summary>
		/// A tap is ignored while a download is running, so the preload command is not started a
		/// second time.
		/// </summary>
		void _preloadFramelayout_Click (object sender, EventArgs e)
		{
			if (!_viewmodel.CircuitViewModel.IsDownloadingResources) {
				_viewmodel.CircuitViewModel.PreloadCommand.Execute(null);
			}
		}


    }
}
