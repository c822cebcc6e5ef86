/*
 * Shows the discovery screen for a circuit: its title, author, lengths, difficulty, brief, HTML
 * description, gallery and two action bands, preload and route. Views are looked up once in
 * OnCreateView. On each OnResume the fragment subscribes with ReactiveUI's WhenAnyValue to
 * view-model properties and copies every emitted value into its view. It then applies the optional
 * static Customize hooks and attaches the click handlers, which OnPause detaches. Both ViewModel
 * and CircuitViewModel must be set before the view is created, which NewInstance does, because
 * OnCreateView and OnResume read them without null checks.
 */
using System;
using System.Reactive.Disposables;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using Android.App;
using Android.Content.Res;
using Android.Content;
using System.Reactive.Linq;
using Android.Graphics.Drawables;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Binds by hand rather than with ReactiveUI's Bind helpers. Each Setup method hands its
	/// subscriptions to the base class's RegisterDisposable.
	/// </summary>
	public class CircuitDiscoveryFragment : BaseFragment, IViewFor<CircuitDiscoveryViewModel>
	{
		TextView _titleTextview;
		TextView _authorTextview;
		TextView _lengthTextview;
		TextView _themeTextview;

		CVImagesCarouselWidget _galleryView;

		ImageView _flagImageview;

		TextView _areaDistanceTextview;

		ImageView _difficultyImageview;

		TextView _differenceInHeightTextview;
		TextView _durationTextview;

		TextView _differenceInHeightLabel;
		TextView _durationLabel;
		TextView _difficultyLabel;
		TextView _difficultyTextView;

		TextView _briefTextview;
		Android.Webkit.WebView _descriptionWebview;

		ImageView _locomotionModeImageview;
		LinearLayout _locomationLengthContainer;

		LinearLayout _preloadLayout;
		TextView _preloadTextview;
		ImageView _preloadImageview;

		ImageView _logoImageview;
		ProgressBar _preloadProgressBar;

		TextView _routeTextview;
		ImageView _routeImageview;
		LinearLayout _routeLayout;

		/// <summary>
		/// Backing field for ViewModel. Nothing in this class changes it after construction.
		/// </summary>
		CircuitDiscoveryViewModel _ViewModel;

		/// <summary>
		/// Parent view model. Only SetupPreload uses it, to observe IsDownloadingResources, which
		/// lives here and not on the discovery view model.
		/// </summary>
		public CircuitViewModel CircuitViewModel { get; set; }

		/// <summary>
		/// Takes the discovery view model from the circuit view model and keeps both, so a caller
		/// cannot pass a mismatched pair.
		/// </summary>
		public static CircuitDiscoveryFragment NewInstance(CircuitViewModel circuitVM)
		{
			CircuitDiscoveryFragment fragment = new CircuitDiscoveryFragment(){ ViewModel = circuitVM.DiscoveryViewModel, CircuitViewModel = circuitVM};

			return fragment;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater,
			Android.Views.ViewGroup container,
			Bundle savedInstanceState)
		{

			// Inflated with attachToRoot false: the fragment manager adds the returned view to the
			// container itself.
			Android.Views.View view = inflater.Inflate (Resource.Layout.fragment_circuit_discovery, container, false);

			_titleTextview = view.FindViewById<TextView>(Resource.Id.title_textview);
			_authorTextview = view.FindViewById<TextView>(Resource.Id.author_textview);
			_lengthTextview = view.FindViewById<TextView>(Resource.Id.length_textview);
			_themeTextview = view.FindViewById<TextView>(Resource.Id.theme_textview);

			_difficultyTextView = view.FindViewById<TextView>(Resource.Id.difficulty_valuetext_textview);

			_galleryView = view.FindViewById<CVImagesCarouselWidget>(Resource.Id.gallery);

			_flagImageview = view.FindViewById<ImageView>(Resource.Id.flag_imageview);

			_areaDistanceTextview = view.FindViewById<TextView>(Resource.Id.area_distance_textview);

			_difficultyImageview = view.FindViewById<ImageView>(Resource.Id.difficulty_imageview);

			_differenceInHeightTextview = view.FindViewById<TextView>(Resource.Id.difference_in_height_textview);
			_durationTextview = view.FindViewById<TextView>(Resource.Id.duration_textview);

			_difficultyLabel = view.FindViewById<TextView>(Resource.Id.difficulty_label);
			_differenceInHeightLabel = view.FindViewById<TextView>(Resource.Id.diffenrece_in_height_label);
			_durationLabel = view.FindViewById<TextView>(Resource.Id.duration_label);

			_briefTextview = view.FindViewById<TextView>(Resource.Id.brief_textview);
			_descriptionWebview = view.FindViewById<Android.Webkit.WebView>(Resource.Id.description_webview);

			_locomotionModeImageview = view.FindViewById<ImageView>(Resource.Id.locomotion_imageview);
			_locomationLengthContainer = view.FindViewById<LinearLayout>(Resource.Id.locomation_length_container);

			_preloadLayout = view.FindViewById<LinearLayout>(Resource.Id.preload_layout);
			_preloadTextview = view.FindViewById<TextView> (Resource.Id.preload_textview);
			_preloadImageview = view.FindViewById<ImageView> (Resource.Id.preload_imageview);

			_logoImageview = view.FindViewById<ImageView> (Resource.Id.logo_imageview);
			_preloadProgressBar = view.FindViewById<ProgressBar> (Resource.Id.preload_progressbar);

			_routeTextview = view.FindViewById<TextView> (Resource.Id.route_textview);
			_routeImageview = view.FindViewById<ImageView> (Resource.Id.route_imageview);
			_routeLayout = view.FindViewById<LinearLayout> (Resource.Id.route_layout);

			// The gallery is configured here, once per view creation, not in OnResume. Its images
			// come from a single read of ViewModel.Gallery and are not observed afterwards.
			SetupGallery ();

			return view;
		}

		public override void OnResume()
		{
			base.OnResume ();

			// Every subscription below is created again on each resume. WhenAnyValue emits the
			// current value as soon as it is subscribed, so the views are filled before the screen
			// shows.
			SetupDescriptionWebview();

			SetupTexts ();

			SetupImages ();
			SetupPreload ();

			// Runs after the Setup calls so that its visibility and margin changes replace the
			// initial values those subscriptions have just written. A later emission, for example
			// ShowDifficulty becoming true, can make a hidden image visible again.
			CustomizeView();

			// Attached on resume and detached in OnPause, so each handler is registered at most
			// once per resume cycle.
			_preloadLayout.Click += _preloadLayout_Click;
			_routeLayout.Click += _routeLayout_Click;
		}

		/// <summary>
		/// Every Customize hook is optional and is used only when it is non-null. Without hooks,
		/// the texts keep their layout styling and the numeric difficulty text is hidden.
		/// </summary>
		void CustomizeView()
		{
			// Texts
			if (Customize.ConfigureTextView != null) {
				Customize.ConfigureTextView(_titleTextview);

				Customize.ConfigureTextView(_authorTextview);
				Customize.ConfigureTextView(_lengthTextview);
				Customize.ConfigureTextView(_themeTextview);
				Customize.ConfigureTextView(_areaDistanceTextview);
				Customize.ConfigureTextView(_differenceInHeightTextview);
				Customize.ConfigureTextView(_durationTextview);
				Customize.ConfigureTextView(_differenceInHeightLabel);
				Customize.ConfigureTextView(_durationLabel);
				Customize.ConfigureTextView(_difficultyLabel);
				Customize.ConfigureTextView(_briefTextview);
				Customize.ConfigureTextView(_preloadTextview);
				Customize.ConfigureTextView(_routeTextview);
				Customize.ConfigureTextView(_difficultyTextView);


			}

			// Images
			if (Customize.ConfigureShouldDisplayImage != null) {
				// Hiding images puts difficulty into text form: the five image views are removed
				// and the "n/10" text stays visible. In every other case that text is hidden, so
				// difficulty is shown either as text or as an image, not both.
				if (!Customize.ConfigureShouldDisplayImage ()) {

					_flagImageview.Visibility = ViewStates.Gone;
					_locomotionModeImageview.Visibility = ViewStates.Gone;
					_preloadImageview.Visibility = ViewStates.Gone;
					_routeImageview.Visibility = ViewStates.Gone;
					_difficultyImageview.Visibility = ViewStates.Gone;

					// With the flag image gone, the area text's margins are cleared so it is not
					// offset by space meant for the image. The cast assumes the parent layout
					// gives margin layout parameters.
					ViewGroup.MarginLayoutParams param = (ViewGroup.MarginLayoutParams)_areaDistanceTextview.LayoutParameters;
					param.SetMargins(0,0,0,0);
				}
				else {
					_difficultyTextView.Visibility = ViewStates.Gone;
				}
			} else {
				_difficultyTextView.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Click handlers only forward to view-model commands, passing null as the parameter.
		/// </summary>
		void _routeLayout_Click (object sender, EventArgs e)
		{
			ViewModel.RouteCommand.Execute (null);
		}

		void _creditsLayout_Click(object sender, EventArgs e)
		{
			ViewModel.CreditsCommand.Execute (null);
		}

		void _preloadLayout_Click (object sender, EventArgs e)
		{
			ViewModel.PreloadCommand.Execute (null);
		}

		/// <summary>
		/// Each Description value is passed through the optional ConfigureHtmlContent hook and then
		/// loaded into the web view as an HTML string.
		/// </summary>
		void SetupDescriptionWebview ()
		{
			_descriptionWebview.Setup (Activity, null, true, false);

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.Description).Subscribe (text => {
				string toDisplay = text;
				if (Customize.ConfigureHtmlContent != null) {
					toDisplay = Customize.ConfigureHtmlContent(toDisplay);
				}

				// A null base URL loads the HTML without a base, so relative links and resources
				// in it resolve against no document URL.
				_descriptionWebview.LoadDataWithBaseURL (null, toDisplay, "text/html", "utf-8", null);
			}));
		}

		/// <summary>
		/// Binds texts, their colors and section visibility. The order only matters for the
		/// visibility that CustomizeView sets afterwards.
		/// </summary>
		void SetupTexts ()
		{
			SetupTitle ();
			SetupAuthor ();
			SetupDistance ();
			SetupTheme ();
			SetupAreaDistance ();
			SetupDifficulty ();
			SetupDifferenceInHeight ();
			SetupDuration ();
			SetupBrief ();
			SetupShowing ();
			SetupPreload ();
			SetupRoute ();

		}

		/// <summary>
		/// Text and visibility updates for the route band go through the shared UI-thread
		/// dispatcher, so the view model may change these properties from a background thread. The
		/// colors are read once per resume and are not observed.
		/// </summary>
		void SetupRoute()
		{
			RegisterDisposable (
				ViewModel.WhenAnyValue (vm => vm.RouteButtonText).Subscribe (text => {
					CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
						_routeTextview.Text = text;
					});
				})
			);

			RegisterDisposable (
				ViewModel.WhenAnyValue (vm => vm.ShowRouteButton).Subscribe (show => {
					CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
						_routeLayout.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
					});
				})
			);

			// The view model's colors are converted first, then optionally remapped by the
			// Customize color hooks, then applied.
			Android.Graphics.Color textRouteColor = ViewModel.RouteButtonTextColor.ToAndroidColor ();

			Android.Graphics.Color backgroundRouteColor = ViewModel.BandeauBackgroundColor.ToAndroidColor ();

			if (Customize.ConfigureTextColor != null) {
				textRouteColor = Customize.ConfigureTextColor (textRouteColor);
			}

			if (Customize.ConfigureBackgroundColorWithColor != null) {
				backgroundRouteColor = Customize.ConfigureBackgroundColorWithColor (backgroundRouteColor);
			}

			_routeTextview.SetTextColor (textRouteColor);
			// The band's background is built from the resolved color with gray as a second color.
			// BandeauBackgroundColor is also used for the preload band.
			_routeLayout.SetBackgroundDrawable (backgroundRouteColor.SelectorDrawableFromColors (Android.Graphics.Color.Gray));

		}

		void SetupTitle ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.CircuitTitle).Subscribe (text => {
				_titleTextview.Text = text;
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.TitleColor).Subscribe ((CVColor color) => {
				// A view whose Tag's string is "pmr" keeps its own color, and view-model colors
				// are skipped for it. The same test guards every color subscription in this class.
				// A null Tag always lets the color through.
				if (_titleTextview.Tag == null || (_titleTextview.Tag != null && _titleTextview.Tag.ToString () != "pmr")) {
					_titleTextview.SetTextColor (color.ToAndroidColor ());
				}
			}));

			// One background color is applied to both title and author, each checked against its
			// own Tag.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.TitleBackgroundColor).Subscribe ((CVColor color) => {
				if (_titleTextview.Tag == null || (_titleTextview.Tag != null && _titleTextview.Tag.ToString () != "pmr")) {
					_titleTextview.SetBackgroundColor (color.ToAndroidColor ());
				}

				if (_authorTextview.Tag == null || (_authorTextview.Tag != null && _authorTextview.Tag.ToString () != "pmr")) {
					_authorTextview.SetBackgroundColor (color.ToAndroidColor ());	
				}
			}));
		}

		void SetupAuthor ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.FormattedAuthorName).Subscribe ((AttributedString text) => {
				// A null formatted name removes the author line altogether. A later non-null value
				// shows it again.
				if (text == null) {
					_authorTextview.Visibility = ViewStates.Gone;
					return;
				}

				_authorTextview.TextFormatted = text.ToSpannableString ();
				_authorTextview.Visibility = ViewStates.Visible;
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.AuthorColor).Subscribe ((CVColor color) => {
				if (_authorTextview.Tag == null || (_authorTextview.Tag != null && _authorTextview.Tag.ToString () != "pmr")) {
					_authorTextview.SetTextColor (color.ToAndroidColor ());
				}
			}));
		}

		void SetupDistance ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.FormattedDistance).Subscribe ((string text) => {
				_lengthTextview.Text = text;
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DistanceTextColor).Subscribe ((CVColor color) => {
				if (_lengthTextview.Tag == null || (_lengthTextview.Tag != null && _lengthTextview.Tag.ToString () != "pmr")) {
					_lengthTextview.SetTextColor (color.ToAndroidColor ());
				}
			}));
		}

		void SetupTheme ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.Theme).Subscribe ((string text) => {
				_themeTextview.Text = text;
			}));


			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ThemeTextColor).Subscribe ((CVColor color) => {
				if (_themeTextview.Tag == null || (_themeTextview.Tag != null && _themeTextview.Tag.ToString () != "pmr")) {
					_themeTextview.SetTextColor (color.ToAndroidColor ());
				}
			}));
		}

		void SetupAreaDistance ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.AreaAndDistanceFromUser).Subscribe ((string text) => {
				_areaDistanceTextview.Text = text;
			}));


			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.AreaAndDistanceFromUserColor).Subscribe ((CVColor color) => {
				if (_areaDistanceTextview.Tag == null || (_areaDistanceTextview.Tag != null && _areaDistanceTextview.Tag.ToString () != "pmr")) {
					_areaDistanceTextview.SetTextColor (color.ToAndroidColor ());
				}
			}));
		}

		void SetupDifficulty ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DifficultyLabel).Subscribe ((string text) => {
				_difficultyLabel.Text = text;
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.Difficulty).Subscribe ((int difficultyValue) => {
				// Shows the raw integer over ten. A Difficulty of 7 displays as "7/10". The value
				// is not clamped here.
				_difficultyTextView.Text = difficultyValue + "/10";
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DifficultyColor).Subscribe ((CVColor color) => {
				if (_difficultyLabel.Tag == null || (_difficultyLabel.Tag != null && _difficultyLabel.Tag.ToString () != "pmr")) {
					_difficultyLabel.SetTextColor (color.ToAndroidColor ());
				}
			}));
		}

		void SetupDifferenceInHeight ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DifferenceInHeightLabel).Subscribe ((string text) => {
				_differenceInHeightLabel.Text = text;			
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DifferenceInHeightValue).Subscribe ((string text) => {
				_differenceInHeightTextview.Text = text;			
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DifferenceInHeightColor).Subscribe ((CVColor color) => {
				if (_differenceInHeightLabel.Tag == null || (_differenceInHeightLabel.Tag != null && _differenceInHeightLabel.Tag.ToString () != "pmr")) {
					_differenceInHeightLabel.SetTextColor (color.ToAndroidColor ());
				}
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DifferenceInHeightValueColor).Subscribe ((CVColor color) => {
				if (_differenceInHeightTextview.Tag == null || (_differenceInHeightTextview.Tag != null && _differenceInHeightTextview.Tag.ToString () != "pmr")) {
					_differenceInHeightTextview.SetTextColor (color.ToAndroidColor ());
				}
			}));
		}

		void SetupDuration ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DurationLabel).Subscribe ((string text) => {
				_durationLabel.Text = text;			
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DurationValue).Subscribe ((string text) => {
				_durationTextview.Text = text;			
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DurationColor).Subscribe ((CVColor color) => {
				if (_durationLabel.Tag == null || (_durationLabel.Tag != null && _durationLabel.Tag.ToString () != "pmr")) {
					_durationLabel.SetTextColor (color.ToAndroidColor ());
				}
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DurationValueColor).Subscribe ((CVColor color) => {
				if (_durationTextview.Tag == null || (_durationTextview.Tag != null && _durationTextview.Tag.ToString () != "pmr")) {
					_durationTextview.SetTextColor (color.ToAndroidColor ());
				}
			}));
		}

		void SetupBrief ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.Brief).Subscribe ((string text) => {
				_briefTextview.Text = text;			
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.BriefColor).Subscribe ((CVColor color) => {
				if (_briefTextview.Tag == null || (_briefTextview.Tag != null && _briefTextview.Tag.ToString () != "pmr")) {
					_briefTextview.SetTextColor (color.ToAndroidColor ());
				}
			}));
		}

		void SetupPreload ()
		{
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.PreloadButtonText).Subscribe ((string text) => {
				_preloadTextview.Text = text;			
			}));

			if (_briefTextview.Tag == null || (_briefTextview.Tag != null && _briefTextview.Tag.ToString () != "pmr")) {
				_preloadTextview.SetTextColor (ViewModel.PreloadButtonTextColor.ToAndroidColor ());
			}

			// The default background is set first and then replaced when the Customize background
			// hook exists, so the hook's result wins.
			Android.Graphics.Color backgroundPreloadColor = ViewModel.BandeauBackgroundColor.ToAndroidColor ();

			_preloadLayout.SetBackgroundDrawable (backgroundPreloadColor.SelectorDrawableFromColors (Android.Graphics.Color.Gray));

			if (Customize.ConfigureBackgroundColorWithColor != null) {
				_preloadLayout.SetBackgroundDrawable(Customize.ConfigureBackgroundColorWithColor(backgroundPreloadColor).SelectorDrawableFromColors (Android.Graphics.Color.Gray));
			}

			// While resources download, the preload icon is swapped for the progress bar, and it
			// is swapped back when downloading is false. The updates are dispatched to the UI
			// thread.
			RegisterDisposable (CircuitViewModel.WhenAnyValue (vm => vm.IsDownloadingResources).Subscribe ((bool downloading) => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
				if (downloading) {

					_preloadImageview.Visibility = ViewStates.Gone;
					_preloadProgressBar.Visibility = ViewStates.Visible;

				} else {

					_preloadImageview.Visibility = ViewStates.Visible;
					_preloadProgressBar.Visibility = ViewStates.Gone;
				}
				});
			}));
		}

		void SetupShowing ()
		{
			// Each Show flag maps true to Visible and false to Gone. Gone also frees the view's
			// layout space.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowBrief).Subscribe ((bool show) => {
				_briefTextview.Visibility = show ? ViewStates.Visible : ViewStates.Gone;			
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowAreaAndDistanceFromUser).Subscribe ((bool show) => {
				_areaDistanceTextview.Visibility = show ? ViewStates.Visible : ViewStates.Gone;			
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowDescription).Subscribe ((bool show) => {
				_descriptionWebview.Visibility = show ? ViewStates.Visible : ViewStates.Gone;			
			}));

			// Difference in height
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowDifferenceInHeight).Subscribe ((bool show) => {
				_differenceInHeightLabel.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
				_differenceInHeightTextview.Visibility = show ? ViewStates.Visible : ViewStates.Gone;

			}));

			// This shows and hides the difficulty image but not the "n/10" text, whose visibility
			// CustomizeView alone decides.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowDifficulty).Subscribe ((bool show) => {
				_difficultyLabel.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
				_difficultyImageview.Visibility = show ? ViewStates.Visible : ViewStates.Gone;

			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowDuration).Subscribe ((bool show) => {
				_durationLabel.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
				_durationTextview.Visibility = show ? ViewStates.Visible : ViewStates.Gone;

			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowGallery).Subscribe ((bool show) => {
				_galleryView.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ShowLocomotionDistanceAndTheme).Subscribe ((bool show) => {
				_locomationLengthContainer.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
			}));
		}

		void SetupImages ()
		{
			// The logo is read once, not observed. A null or empty URL hides the view instead of
			// loading anything.
			if (!string.IsNullOrEmpty(ViewModel.LogoUrl)) {
				_logoImageview.Visibility = ViewStates.Visible;

				ImageViewTool.SetImageWithUrl (ViewModel.LogoUrl, _logoImageview, null);
			} else {
				_logoImageview.Visibility = ViewStates.Gone;
			}


			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.FlagImage).Subscribe ((CVImage image) => {
				ImageViewTool.SetImageCVImage (image, _flagImageview, null);		
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.DifficultyImage).Subscribe ((CVImage image) => {
				ImageViewTool.SetImageCVImage (image, _difficultyImageview, null);		
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.LocomotionModeImage).Subscribe ((CVImage image) => {
				ImageViewTool.SetImageCVImage (image, _locomotionModeImageview, null);
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.PreloadIcon).Subscribe ((CVImage image) => {
				ImageViewTool.SetImageCVImage (image, _preloadImageview, null);
			}));

			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.RouteIcon).Subscribe ((CVImage image) => {
				ImageViewTool.SetImageCVImage (image, _routeImageview, null);
			}));

			// The arrow is used as the container's background, not as an image view source. When
			// the image carries a TintColor, the drawable is tinted with SrcAtop, which recolors
			// only its non-transparent pixels.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.ArrowImage).Subscribe ((CVImage image) => {
				var drawable = image.ToDrawable (false);
				if (drawable != null) {
					if (image.TintColor != null) {
						drawable.SetColorFilter (image.TintColor.ToAndroidColor(), Android.Graphics.PorterDuff.Mode.SrcAtop);
					}

					// The background is applied when the hook is absent or returns true. When
					// images are turned off, it is never set.
					if (Customize.ConfigureShouldDisplayImage != null) {
						if (Customize.ConfigureShouldDisplayImage ()) {
							_locomationLengthContainer.SetBackgroundDrawable (drawable);
						}
					}
					else {
						_locomationLengthContainer.SetBackgroundDrawable (drawable);
					}
					
				}
			}));
		}

		void SetupGallery ()
		{
			// The indicator colors come from the circuit's navigation bar design, and tapping an
			// image runs SelectGalleryImageAtIndexCommand.
			_galleryView.SetCVImages (ViewModel.Gallery);
			_galleryView.SetIndicatorColors (ViewModel.CircuitDesignViewModel.NavBarBackgroundColor, ViewModel.CircuitDesignViewModel.NavBarTextColor);

			_galleryView.SetSelectionCommand (ViewModel.SelectGalleryImageAtIndexCommand);

		}

		/// <summary>
		/// Pairs with OnResume by removing exactly the two handlers it added.
		/// </summary>
		public override void OnPause()
		{
			base.OnPause ();

			_preloadLayout.Click -= _preloadLayout_Click;
			_routeLayout.Click -= this._routeLayout_Click;

		}

		public CircuitDiscoveryViewModel ViewModel {
			get { return _ViewModel;}
			set { _ViewModel = value;}
		}

		/// <summary>
		/// The non-generic IViewFor setter casts, so assigning an object of another type throws
		/// InvalidCastException. A null value passes through.
		/// </summary>
		object IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (CircuitDiscoveryViewModel)value; }
		}
	}
}
