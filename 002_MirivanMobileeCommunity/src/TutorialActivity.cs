/*
 * Shows a TutorialViewModel's HTML pages, passed as an intent extra, in a pager with a page
 * indicator and a hidden action bar. TutorialAdapter builds each page as a web fragment and passes
 * the view model to it as the action handler. On every resume the adapter is rebuilt and
 * re-attached so the pages show again after returning from the background.
 */
namespace Mirivan.Mobile.eCommunity
{
	using Mirivan.Mobile.Toolkit;

	using Android.App;
	using Android.OS;
	using ReactiveUI;
	using Android.Support.V4.Widget;
	using Android.Views;
	using Android.Widget;
	using Android.Support.V4.View;
	using Android.Webkit;
	using Android.Graphics;
	using Android.Support.V7.Widget;
	using System.Reactive.Linq;
	using Android.Content;
	using Android.Content.PM;
	using Android.Support.V4.App;

	[Activity (Theme="@style/AppTheme", Label="")]
	public class TutorialActivity : BaseActivity, IViewFor<TutorialViewModel>
	{
		/// <summary>
		/// Intent extra key for the TutorialViewModel, read before base.OnCreate because
		/// GetActionBarTitle uses its Title.
		/// </summary>
		public const string EXTRA_VIEW_MODEL = "viewmodel";

		PagerIndicator _indicator;
		ViewPager _pager;
		FragmentStatePagerAdapter _adapter;
		TutorialViewModel _ViewModel;


		protected override void OnCreate (Bundle savedInstanceState)
		{
			ViewModel = Intent.GetExtra<TutorialViewModel>(EXTRA_VIEW_MODEL);
			base.OnCreate (savedInstanceState);
			if(ShouldReturnAfterBaseCreate())
				return;
			SetContentView ( Resource.Layout.activity_tutorial);
			SupportActionBar.Hide();

			_indicator = FindViewById<PagerIndicator> (Resource.Id.pager_indicator);
			_pager = FindViewById<ViewPager> (Resource.Id.pager);
			_adapter = new TutorialAdapter (SupportFragmentManager, ViewModel.HTMLPages, ViewModel);

			_indicator.AttachViewPager (_pager);
			// The indicator's page count comes from the same page list the adapter uses, so dots
			// and pages match.
			_indicator.PageCount = ViewModel.HTMLPages.Count;
			_indicator.SetColors (AResource.Color.TutorialPagerIndicatorForegroundColor,AResource.Color.TutorialPagerIndicatorBackgroundColor);

			_pager.Adapter = _adapter;
			// Keeps up to five pages on each side of the current one alive, so their web fragments
			// are not recreated while swiping.
			_pager.OffscreenPageLimit = 5;
		}

		protected override void OnResume ()
		{
			// OnResume also follows OnCreate on first launch, so the adapter is built twice then.
			base.OnResume ();
			// needed when going to background and then resumed
			_adapter = new TutorialAdapter (SupportFragmentManager, ViewModel.HTMLPages, ViewModel);
			_pager.Adapter = _adapter;
			_indicator.AttachViewPager (_pager);
			_indicator.PageCount = ViewModel.HTMLPages.Count;
		}

		protected override string GetActionBarTitle ()
		{
			return ViewModel.Title;
		}

		#region IViewFor<TutorialViewModel> implementation

		public TutorialViewModel ViewModel {
			get {
				return _ViewModel;
			}
			set {
				_ViewModel = value;
			}
		}

		#endregion

		#region IViewFor implementation

		/// <summary>
		/// Routes through the typed property; assigning a value of another type throws
		/// InvalidCastException.
		/// </summary>
		object IViewFor.ViewModel {
			get {
				return ViewModel;
			}
			set {
				ViewModel = (TutorialViewModel)value;
			}
		}

		#endregion
	}
}
