/*
 * Shows a single item on a map: the ItemViewModel passed in the starting intent is handed to an
 * ItemMapFragment and supplies the action bar title. The view model is also exposed through
 * ReactiveUI's IViewFor, whose untyped setter casts the value to ItemViewModel.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Mirivan.Mobile.Toolkit;
using Newtonsoft.Json;
using System.Reactive.Linq;
using ReactiveUI;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Support.V4.App;
using System.Reactive.Concurrency;
using Newtonsoft.Json.Linq;
using Android.Provider;
using System.Reactive.Subjects;
using Android.Support.Design.Widget;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
    [Activity (ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize, UiOptions=UiOptions.SplitActionBarWhenNarrow, Theme="@style/AppTheme")]
	public class ItemMapActivity : BaseActivity, IViewFor<ItemViewModel>
	{
		public const string ExtraViewModel = "viewmodel";

        private ItemViewModel _ViewModel;

        protected override void OnCreate (Bundle bundle)
        {
            // Read before base.OnCreate, so ViewModel is already set if the base uses it.
            ViewModel = Intent.GetExtra<ItemViewModel>(ExtraViewModel);
            base.OnCreate(bundle);

			if (ShouldReturnAfterBaseCreate ())
				return;
            SetContentView(AResource.Layout.ActivitySingleFragment);
            SupportActionBar.SetDisplayHomeAsUpEnabled (true);
            var items = new List<Item>();
            items.Add(ViewModel.GetItem());

            var fragment = ItemMapFragment.NewInstance("", ViewModel);

            var transaction = SupportFragmentManager.BeginTransaction();
            // Add places the fragment without removing anything already in the container.
            transaction.Add(AResource.Id.FragmentContainer, fragment);
            transaction.Commit();
        }

		protected override string GetActionBarTitle ()
		{
			return ViewModel.Title;
		}

        public ItemViewModel ViewModel { 
            get {
				return _ViewModel;
			}
			set {
				_ViewModel = value;
			}
        }

        object IViewFor.ViewModel { 
            get {
				return _ViewModel;
			}
			set {
				// Writes the backing field directly; a value that is not an ItemViewModel raises
				// InvalidCastException.
				_ViewModel = (ItemViewModel)value;
			}
        }
	}
}
