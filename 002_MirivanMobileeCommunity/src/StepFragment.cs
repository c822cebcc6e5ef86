/*
 * Displays one step view model: a coloured header with title, live distance and a numbered pin
 * icon, a tappable thumbnail, an HTML description, a toolbar of route, report and share buttons,
 * and an action-categories widget. OnCreateView looks up the views. Setup then binds them to the
 * view model through ReactiveUI subscriptions registered with RegisterDisposable, and
 * CustomizeView applies the optional BaseFragment and StepFragment hooks on top. Setup does its
 * work only once both a view model and the views exist, so it may be reached from OnCreateView or
 * from the ViewModel setter, which first drops the old bindings and click handlers.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;
using Android.Runtime;
using Android.Support.V4.App;

namespace Mirivan.Mobile.eCommunity
{
	public class StepFragment : BaseFragment, IViewFor<StepViewModel>
	{
		public static StepFragment NewInstance (StepViewModel stepViewModel)
		{
			return new StepFragment{ ViewModel = stepViewModel };
		}

		TextView _titleTextview;
		ImageView _iconImageview;
		TextView _distanceTextview;

		LinearLayout _headerLayout;
		FrameLayout _thumbnailFramelayout;
		ImageView _thumbnailImageview;
		FrameLayout _descriptionWebviewContainer;
		WebView _descriptionWebview;

		TextView _routeTextview;
		ImageView _routeImageview;
		LinearLayout _routeLayout;

		LinearLayout _hearderviewLinearLayout;

		TextView _reportTextview;
		ImageView _reportImageview;
		LinearLayout _reportLayout;

		TextView _shareTextview;
		ImageView _shareImageview;
		LinearLayout _shareLayout;

		ActionCategoriesWidget _actionCategoriesWidget;

		ScrollView _scrollview;

		bool _viewCreated;

		/// <summary>
		/// Static hook shared by every StepFragment; when set, it maps the header's current height
		/// to the minimum height applied in CustomizeView.
		/// </summary>
		public static class Customize
		{
			public static Func<int, int> ConfigureHeaderHeight;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.fragment_step, container, false);

			_headerLayout = view.FindViewById<LinearLayout> (Resource.Id.header_container);
			_titleTextview = view.FindViewById<TextView> (Resource.Id.title_textview);
			_iconImageview = view.FindViewById<ImageView> (Resource.Id.icon_imageview);

			_distanceTextview = view.FindViewById<TextView> (Resource.Id.distance_textview);

			_hearderviewLinearLayout = view.FindViewById<LinearLayout> (Resource.Id.content_linearlayout);

			_thumbnailFramelayout = view.FindViewById<FrameLayout> (Resource.Id.thumbnail_framelayout);
			_thumbnailImageview = view.FindViewById<ImageView> (Resource.Id.thumbnail_imageview);

			_descriptionWebviewContainer = view.FindViewById<FrameLayout> (Resource.Id.description_webview_container);

			_routeTextview = view.FindViewById<TextView> (Resource.Id.route_textview);
			_routeTextview.Tag = null;
			_routeImageview = view.FindViewById<ImageView> (Resource.Id.route_imageview);
			_routeLayout = view.FindViewById<LinearLayout> (Resource.Id.route_layout);

			_reportTextview = view.FindViewById<TextView> (Resource.Id.report_textview);
			_reportTextview.Tag = null;
			_reportImageview = view.FindViewById<ImageView> (Resource.Id.report_imageview);
			_reportLayout = view.FindViewById<LinearLayout> (Resource.Id.report_layout);

			_shareTextview = view.FindViewById<TextView> (Resource.Id.share_textview);
			_shareTextview.Tag = null;
			_shareImageview = view.FindViewById<ImageView> (Resource.Id.share_imageview);
			_shareLayout = view.FindViewById<LinearLayout> (Resource.Id.share_layout);

			_actionCategoriesWidget = view.FindViewById<ActionCategoriesWidget>(Resource.Id.action_categories_widget);

			_scrollview = view.FindViewById<ScrollView>(Resource.Id.scrollview);

			// Marks the views as looked up, so Setup, which checks this flag, may bind them.
			_viewCreated = true;

			// Added once here; the ViewModel setter removes and re-adds it, so a later view model
			// does not stack a second handler.
			_thumbnailFramelayout.Click += _thumbnailFramelayout_Click;

			// Setup runs before CustomizeView so that the hooks' colours, such as the header
			// background, replace the view model's colours instead of being overwritten by them.
			Setup ();
			CustomizeView ();

			return view;
		}

		void CustomizeView ()
		{
			if (BaseFragment.Customize.ConfigureTextView != null)
			{
				BaseFragment.Customize.ConfigureTextView (_titleTextview);
				BaseFragment.Customize.ConfigureTextView (_distanceTextview);
			}
			if (BaseFragment.Customize.ConfigureInvertTextView != null)
			{
				BaseFragment.Customize.ConfigureInvertTextView (_routeTextview);
			}
			if (BaseFragment.Customize.ConfigureShouldDisplayImage != null)
			{
				if (!BaseFragment.Customize.ConfigureShouldDisplayImage ())
				{
					// When the hook returns false, the pin icon and the route icon are both
					// removed from the layout, not just made invisible.
					_iconImageview.Visibility = ViewStates.Gone;
					_routeImageview.Visibility = ViewStates.Gone;
				}
			}
			if (BaseFragment.Customize.ConfigureTextColor != null && ViewModel != null)
			{
				// The view model's header colour passes through the text-colour hook, so the hook
				// decides the final header background.
				_headerLayout.SetBackgroundColor (BaseFragment.Customize.ConfigureTextColor (ViewModel.DetailHeaderBackgroundColor.ToAndroidColor ()));
			}
			if (BaseFragment.Customize.ConfigureBackgroundColorWithColor != null)
			{
				_hearderviewLinearLayout.SetBackgroundColor (BaseFragment.Customize.ConfigureBackgroundColorWithColor (Color.White));
			}
			if (StepFragment.Customize.ConfigureHeaderHeight != null)
			{
				// Height is read while still inside OnCreateView, before the first layout pass,
				// when Android reports 0, so the hook receives 0 here.
				_headerLayout.SetMinimumHeight (StepFragment.Customize.ConfigureHeaderHeight (_headerLayout.Height));
			}
		}

		void Setup ()
		{
			// Both conditions are needed: NewInstance sets ViewModel before any view exists, and
			// OnCreateView can run before a view model is assigned.
			if (ViewModel != null && _viewCreated) {
				// Action categories are prepared before SetupMoreInfo hands
				// ActionCategoriesViewModel to the widget.
				ViewModel.SetupActionCategoriesIfNeeded ();

				SetupHeader ();
				SetupThumbnail ();
				SetupDescription ();
				SetupToolbar ();
				SetupMoreInfo();
			}
		}

		void SetupMoreInfo ()
		{
			// The widget follows ShowMoreInfosButton, and Gone removes it from the layout so that
			// no space is kept for it.
			RegisterDisposable (ViewModel.ActionCategoriesViewModel.WhenAnyValue (vm => vm.ShowMoreInfosButton)
				.Subscribe (show => {
				_actionCategoriesWidget.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
			}));

			_actionCategoriesWidget.SetScrollView (_scrollview);
			_actionCategoriesWidget.ViewModel = ViewModel.ActionCategoriesViewModel;
		}

		void SetupHeader ()
		{
			var titleColor = ViewModel.TextColor.ToAndroidColor ();

			_headerLayout.SetBackgroundColor (ViewModel.DetailHeaderBackgroundColor.ToAndroidColor ());
			// Title and distance take the view model's text colour unless their Tag is "pmr", in
			// which case they keep their existing colour.
			if (_titleTextview.Tag == null || (_titleTextview.Tag != null && _titleTextview.Tag.ToString() != "pmr"))
			{
				_titleTextview.SetTextColor (titleColor);
			}
			if (_distanceTextview.Tag == null || (_distanceTextview.Tag != null && _distanceTextview.Tag.ToString() != "pmr"))
			{
				_distanceTextview.SetTextColor (titleColor);
			}

			_titleTextview.Text = ViewModel.Title;

			// WhenAnyValue emits the current value on subscription and again on every change, so
			// the distance label stays current.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.FormattedDistanceFromUser).Subscribe (distance => {
				_distanceTextview.Text = distance;
			}));
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.IconImage).Subscribe ((pin) => {
				// Each new pin image is drawn together with the step's pin number and circle
				// colour, rendered to a bitmap at the drawable's intrinsic size, and shown in the
				// icon view.
				var pinDrawable = new StepPinDrawable (pin, ViewModel.PinNumber, ViewModel.PinCircleColor, pin.TintColor);
				var bmp = pinDrawable.ToBitmap (pinDrawable.IntrinsicWidth, pinDrawable.IntrinsicHeight);
				_iconImageview.SetImageBitmap (bmp);
			}));
		}

		void SetupThumbnail ()
		{
			// Clearing first means a view model without a thumbnail does not keep showing the
			// previous step's image.
			_thumbnailImageview.SetImageDrawable(null);
			if (ViewModel.ThumbnailImage != null)
			{
				ImageViewTool.SetImageCVImage (ViewModel.ThumbnailImage.Image, _thumbnailImageview, null);
			}
		}

		void _thumbnailFramelayout_Click (object sender, EventArgs e)
		{
			// A tap runs the thumbnail's own command; with no view model or no thumbnail, the tap
			// is ignored.
			if (ViewModel != null && ViewModel.ThumbnailImage != null)
			{
				ViewModel.ThumbnailImage.Command.Execute (null);
			}
		}

		void SetupDescription ()
		{
			// Each Description value builds a fresh WebViewFixWrap and replaces whatever the
			// container held, so the container has only one description web view and
			// _descriptionWebview refers to it.
			RegisterDisposable (ViewModel.WhenAnyValue (vm => vm.Description).Subscribe (text => {
				_descriptionWebview = new WebViewFixWrap (Activity);
				_descriptionWebview.Setup (Activity, null, true, true);
				_descriptionWebviewContainer.RemoveAllViews ();
				_descriptionWebviewContainer.AddView (_descriptionWebview);
				if (BaseFragment.Customize.ConfigureHtmlContent != null)
				{
					// The optional HTML hook may rewrite the markup before it is loaded.
					text = BaseFragment.Customize.ConfigureHtmlContent (text);
				}
				_descriptionWebview.LoadDataWithBaseURL (null, text, "text/html", "utf-8", null);
			}));
		}

		void SetupToolbar ()
		{
			var color = ViewModel.ToolbarBackgroundColor.ToAndroidColor ();
			var selectedColor = ViewModel.ToolbarHighlightedBackgroundColor.ToAndroidColor ();
			var iconTextColor = ViewModel.ToolbarTextColor.ToAndroidColor ();

			// The same hooks as in CustomizeView are used here: the text-colour hook adjusts the
			// toolbar background, and the background hook adjusts the icon and text colour.
			if (BaseFragment.Customize.ConfigureTextColor != null)
			{
				color = BaseFragment.Customize.ConfigureTextColor (color);
			}
			if (BaseFragment.Customize.ConfigureBackgroundColorWithColor != null)
			{
				iconTextColor = BaseFragment.Customize.ConfigureBackgroundColorWithColor (iconTextColor);
			}

			_routeLayout.SetBackgroundColor (color);
			// The drawable built from color and selectedColor replaces the plain background colour
			// set on the line above.
			_routeLayout.SetBackgroundDrawable (color.SelectorDrawableFromColors (selectedColor));
			_routeTextview.SetTextColor (iconTextColor);
			ImageViewTool.SetImageCVImage (ViewModel.RouteIcon, _routeImageview, null);

			RegisterDisposable(ViewModel.WhenAnyValue (vm => vm.RouteButtonText).Subscribe (text => {
				_routeTextview.Text = text;
			}));

			RegisterDisposable(ViewModel.WhenAnyValue (vm => vm.ShowRouteButton).Subscribe (show => {
				_routeLayout.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
			}));


			_reportLayout.SetBackgroundColor (color);
			_reportLayout.SetBackgroundDrawable (color.SelectorDrawableFromColors (selectedColor));
			_reportTextview.SetTextColor (iconTextColor);
			ImageViewTool.SetImageCVImage (ViewModel.ReportIncidentIcon, _reportImageview, null);

			RegisterDisposable(ViewModel.WhenAnyValue (vm => vm.ReportIncidentButtonText).Subscribe (text => {
				_reportTextview.Text = text;
			}));

			RegisterDisposable(ViewModel.WhenAnyValue (vm => vm.ShowReportIncidentButton).Subscribe (show => {
				_reportLayout.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
			}));

			_shareLayout.SetBackgroundColor (color);
			_shareLayout.SetBackgroundDrawable (color.SelectorDrawableFromColors (selectedColor));
			_shareTextview.SetTextColor (iconTextColor);
			ImageViewTool.SetImageCVImage (ViewModel.ShareIcon, _shareImageview, null);
			// The share label is a fixed translated string, while the route and report labels
			// follow the view model.
			_shareTextview.Text = "share".Translate ();

			RegisterDisposable(ViewModel.WhenAnyValue (vm => vm.ShowReportIncidentButton).Subscribe (show => {
				_shareLayout.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
			}));

			// All three labels are hidden after their text is bound, so the buttons show icons
			// only, while the text subscriptions still keep the labels up to date.
			_shareTextview.Visibility = ViewStates.Gone;
			_routeTextview.Visibility = ViewStates.Gone;
			_reportTextview.Visibility = ViewStates.Gone;

			// These handlers are added on every SetupToolbar run; the ViewModel setter removes
			// them first, so a rebind leaves one handler per button.
			_reportLayout.Click += _reportLayout_Click;
			_routeLayout.Click += _routeLayout_Click;
			_shareLayout.Click += _shareLayout_Click;
		}

		void _shareLayout_Click (object sender, EventArgs e)
		{
			// Sends a plain-text ACTION_SEND with the step title as subject and ShareUrl as body.
			var sendIntent = GetShareIntentWithLink (ViewModel.ShareUrl, ViewModel.Title);
			this.Activity.StartActivity (sendIntent);
		}

		void _reportLayout_Click (object sender, EventArgs e)
		{
			ViewModel.GoToReportIncident ();
		}

		void _routeLayout_Click (object sender, EventArgs e)
		{
			ViewModel.RouteCommand.Execute (null);
		}

		Intent GetShareIntentWithLink (string link, string stepName)
		{
			var intent = new Intent ();
			intent.SetAction (Intent.ActionSend);
			intent.PutExtra (Intent.ExtraSubject, stepName);
			intent.PutExtra (Intent.ExtraText, link);
			intent.SetType ("text/plain");
			return intent;
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			_thumbnailFramelayout.Click -= _thumbnailFramelayout_Click;
			_routeLayout.Click -= _routeLayout_Click;
			_reportLayout.Click -= _reportLayout_Click;
			_shareLayout.Click -= _shareLayout_Click;
		}

		StepViewModel _ViewModel;
		public StepViewModel ViewModel {
			get {
				return _ViewModel;
			}
			set
			{
				_ViewModel = value;
				// The views exist only after OnCreateView, which looks them all up together, so
				// testing two of them shows whether the handlers can be detached.
				if (_thumbnailFramelayout != null && _routeLayout != null)
				{
					_thumbnailFramelayout.Click -= _thumbnailFramelayout_Click;
					_routeLayout.Click -= _routeLayout_Click;
					_reportLayout.Click -= _reportLayout_Click;
					_shareLayout.Click -= _shareLayout_Click;
					_thumbnailFramelayout.Click += _thumbnailFramelayout_Click;
				}

				// The old subscriptions are torn down before Setup registers new ones, so the
				// previous view model no longer updates the views.
				TearDownBindings ();

				// Setup touches views, so it is queued on the UI thread; it still does nothing
				// until the views exist.
				CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
					Setup();
				});
			}
		}

		/// <summary>
		/// ReactiveUI sets the view model through this explicit interface; a value that is not a
		/// StepViewModel makes the cast throw.
		/// </summary>
		object IViewFor.ViewModel {
			get {
				return ViewModel;
			}
			set {
				ViewModel = (StepViewModel) value;
			}
		}
	}
}
