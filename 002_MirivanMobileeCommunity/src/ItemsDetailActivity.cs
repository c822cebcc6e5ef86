/*
 * Shows a swipeable pager of items from an ItemsViewModel passed in the intent extras, opened at
 * the selected item. Each page the user moves to sends an analytics screen view. The view model is
 * set before base.OnCreate because GetActionBarTitle reads its Title there.
 */
namespace Mirivan.Mobile.eCommunity
{
	using System;
	using Android.App;
	using Android.OS;
	using Android.Support.V4.View;
	using ReactiveUI;
	using Android.Content.PM;
	using Mirivan.Mobile.Toolkit;

	[Activity (ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, Theme = "@style/AppTheme", 
		UiOptions = Android.Content.PM.UiOptions.SplitActionBarWhenNarrow)]			
	public class ItemsDetailActivity : BaseActivity, IViewFor<ItemsViewModel>, ViewPager.IOnPageChangeListener
	{
		/// <summary>
		/// Intent extra key for the ItemsViewModel; Assert.ThrowIfNull rejects a missing value
		/// before any setup.
		/// </summary>
		public const string ExtraViewModel = "viewmodel";

		ViewPager _pager;
		ItemsPagerAdapter _adapter;
		ItemsViewModel _ViewModel;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			ViewModel = Assert.ThrowIfNull(Intent.GetExtra<ItemsViewModel>(ExtraViewModel), ExtraViewModel);

			base.OnCreate(savedInstanceState);

			if (ShouldReturnAfterBaseCreate())
				return;

			SetContentView(Resource.Layout.activity_items_detail);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			SetupPager();
		}

		protected override string GetActionBarTitle()
		{
			return ViewModel.Title;
		}

		void SetupPager()
		{
			_pager = FindViewById<ViewPager>(Resource.Id.pager);
			_adapter = new ItemsPagerAdapter(ViewModel.Items, SupportFragmentManager);
			_pager.Adapter = _adapter;
			// Opens the pager at the selected item's position within Items.
			_pager.CurrentItem = ViewModel.Items.IndexOf(ViewModel.SelectedItem);
			_pager.SetOnPageChangeListener(this);
		}

		public ItemsViewModel ViewModel {
			get { 
				return _ViewModel;
			}
			set { 
				_ViewModel = value;
			}
		}

		/// <summary>
		/// Non-generic ReactiveUI access; assigning a value of another type throws
		/// InvalidCastException.
		/// </summary>
		object IViewFor.ViewModel {
			get { 
				return _ViewModel;
			}
			set { 
				_ViewModel = (ItemsViewModel)value;
			}
		}



		#region IOnPageChangeListener implementation

		public void OnPageScrollStateChanged(int state)
		{
			// ignoring
		}

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
			// ignoring
		}

		public void OnPageSelected(int position)
		{
			// Any failure reading the page's analytics title or sending it is ignored, so swiping
			// is never interrupted.
			try {
				var title = ViewModel.Items [position].Element.AnalyticsTitle;
				DI.GetService<IAnalyticsClient> ().SendScreenViewed (title);
			} catch (Exception) {
			}
		}
		#endregion
	}
}
