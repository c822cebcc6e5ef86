/*
 * Base for action screens: it inflates a layout holding a title, an HTML description and a
 * container, asks the subclass for its content view, then binds the title and description from the
 * subclass's view model. Both abstract members are called during OnCreateView, so a subclass's
 * view model must be set before the view is created.
 */
namespace Mirivan.Mobile.eCommunity
{
	using System.Linq.Expressions;
	using System.Reactive.Concurrency;
	using Android.OS;
	using Android.Support.V7.Widget;
	using Android.Views;
	using ReactiveUI;
	using Toolkit;
	using Android.Content;
	using Android.Widget;
	using Android.Util;
	using Android.Webkit;
	
	public abstract class ActionInformationFragment : BaseFragment
	{
		protected LinearLayout _contentViewContainer;
		protected WebView _descriptionWebview;
		protected TextView _titleTextview;
	
		protected abstract View GetContentView ();
		public abstract ActionViewModel GetViewModel ();

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_action_information, container, false);

			_contentViewContainer = view.FindViewById<LinearLayout> (Resource.Id.content_view_container);
			_titleTextview = view.FindViewById<TextView> (Resource.Id.title_textview);
			_descriptionWebview = view.FindViewById<WebView> (Resource.Id.description_webview);

			// The subclass content goes in before SetupBindings runs, and both depend on the view
			// model already being assigned.
			_contentViewContainer.AddView (GetContentView ());

			SetupBindings ();

			return view;
		}

		private void SetupBindings ()
		{
			var viewModel = GetViewModel ();

			_descriptionWebview.Setup(Activity, null, true, false);
			var text = viewModel.Description;
			
			// The optional hook may rewrite the HTML before it is loaded.
			if (BaseFragment.Customize.ConfigureHtmlContent != null) {
				text = BaseFragment.Customize.ConfigureHtmlContent (text);
			}
			
			// With a null base URL, the HTML is loaded as UTF-8 text and is not tied to any
			// address.
			_descriptionWebview.LoadDataWithBaseURL (null, text, "text/html", "utf-8", null);

			_titleTextview.Text = viewModel.Title;
			_titleTextview.SetTextColor (viewModel.TitleTextColor.ToAndroidColor ());
			_titleTextview.SetBackgroundColor (viewModel.TitleBackgroundColor.ToAndroidColor ());
			// The tag is cleared so the optional ConfigureTextView hook always starts from a title
			// with no tag.
			_titleTextview.Tag = null;

			if (BaseFragment.Customize.ConfigureTextView != null) {
				BaseFragment.Customize.ConfigureTextView (_titleTextview);
			}
		}
	}
}
