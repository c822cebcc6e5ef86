/*
 * Shows a single circuit step in one fragment, which a static hook can replace, with an action bar
 * styled from the step's circuit design. A flash menu item runs the step's QR code command. The
 * view model comes from the intent before base creation, so title, analytics name and menu all
 * read it.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using ReactiveUI;
using Android.Support.V7.App;
using Android.Support.V4.Widget;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.CodeDom;
using Android.Graphics;
using Java.Lang;
using Mirivan.Mobile.Toolkit;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	[Activity (ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Label = "", Theme="@style/AppTheme",
				   UiOptions=UiOptions.SplitActionBarWhenNarrow)]
	public class CircuitStepActivity : BaseActivity, IViewFor<StepViewModel>
	{
		/// <summary>
		/// Static hooks shared by all instances: OnCreateFragment supplies a custom fragment for
		/// the step instead of StepFragment, and ConfigureActionBar runs after the default styling.
		/// </summary>
		public static class Customize
		{
			public static Func<StepViewModel, Android.Support.V4.App.Fragment> OnCreateFragment;
			public static Action<Android.Support.V7.App.ActionBar> ConfigureActionBar;
		}

        const int FlashMenuId = 100;

        public const string ExtraViewModel = "viewmodel";

		StepViewModel _ViewModel;

		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			// Set before base.OnCreate so ScreenName and the menu code can rely on a view model.
			this.ViewModel = Intent.GetExtra<StepViewModel> (ExtraViewModel);

			base.OnCreate (savedInstanceState);

			if (ShouldReturnAfterBaseCreate ()) {
				return;
			}

			SetContentView (AResource.Layout.ActivitySingleFragment);

			var tx = SupportFragmentManager.BeginTransaction ();
			// A non-null hook overrides the default StepFragment entirely; the fragment it returns
			// is placed in the container unchanged.
			var stepFragment = Customize.OnCreateFragment != null ? Customize.OnCreateFragment(ViewModel) : StepFragment.NewInstance (ViewModel);
			tx.Replace (AResource.Id.FragmentContainer, stepFragment);
			tx.Commit ();
            
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			SupportActionBar.SetHomeAsUpIndicator (ActionBarIcon.Create (Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha,ViewModel.CircuitDesignVM.NavBarTextColor));
			
			this.SetStatusColorWithActionBarColor(ViewModel.CircuitDesignVM.NavBarBackgroundColor.ToAndroidColor());

			var drawable = new SupportActionBarCircuitBackgroundDrawable(ViewModel.CircuitDesignVM);
			SupportActionBar.SetBackgroundDrawable(drawable);
            if (Customize.ConfigureActionBar != null)
            {
                Customize.ConfigureActionBar(SupportActionBar);
            }
		}

		protected override string GetActionBarTitle ()
		{
			return "";
		}

		public override string ScreenName ()
		{
			return ViewModel.AnalyticsTitle;
		}

        /// <summary>
        /// Unlike CircuitActivity, this menu always has the flash item, using a fixed icon tinted
        /// with the nav bar text colour.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var flashMenuItem = menu.Add(0, FlashMenuId, 0, "flash_qrcode".Translate());
            flashMenuItem.SetShowAsAction(ShowAsAction.Always);
            flashMenuItem.SetIcon(ActionBarIcon.Create(EnDurResources.Images.FlashQRCodeIcon.ToDrawable(), ViewModel.CircuitDesignVM.NavBarTextColor));

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var itemId = item.ItemId;

            // Only the flash id is handled here; any other item, such as home, goes to the base
            // class.
            if (itemId == FlashMenuId)
            {
                ViewModel.FlashQRCodeCommand.Execute(null);
            }

            return base.OnOptionsItemSelected(item);
        }

		public StepViewModel ViewModel {
			get {
				return _ViewModel;
			}
			set {
				_ViewModel = value;
			}
		}

		#region IViewFor implementation

		object IViewFor.ViewModel {
			get {
				return ViewModel;
			}
			set {
				ViewModel = (StepViewModel)value;
			}
		}

		#endregion
	}
}
