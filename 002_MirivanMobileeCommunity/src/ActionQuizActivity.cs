/*
 * Opens the quiz action screen from a view model read out of the launching intent. That view model
 * feeds the fragment placed in the one-fragment layout, the optional action bar and status bar
 * colouring, and the analytics screen name. Every later step therefore relies on it being read
 * first in OnCreate.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;

using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	[Activity(Label = "", 
		Theme = "@style/AppTheme", 
		UiOptions = Android.Content.PM.UiOptions.SplitActionBarWhenNarrow, 
		ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
		       | Android.Content.PM.ConfigChanges.Keyboard
		       | Android.Content.PM.ConfigChanges.KeyboardHidden
		       | Android.Content.PM.ConfigChanges.ScreenSize
	)]
	public class ActionQuizActivity : BaseActivity, IViewFor<ActionQuizViewModel>
	{
		public const string ExtraViewModel = "viewmodel";

        private ActionQuizViewModel _ViewModel;

        public ActionQuizViewModel ViewModel
		{
			get { return _ViewModel; }
			set { _ViewModel = value; }
		}
		
		object IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (ActionQuizViewModel)value; }
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
            ViewModel = Intent.GetExtra<ActionQuizViewModel>(ExtraViewModel);
            
            // Called after the view model is read, so ViewModel already holds the intent's value
            // while the base class creates the activity.
            base.OnCreate(savedInstanceState);
			
			if (ShouldReturnAfterBaseCreate())
                return;

			SetContentView(AResource.Layout.ActivitySingleFragment);
			var fragmentTransaction = SupportFragmentManager.BeginTransaction();
			fragmentTransaction.Replace(AResource.Id.FragmentContainer, ActionQuizFragment.NewInstance(ViewModel));
			fragmentTransaction.Commit();
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			
			// This styling runs only when design data exists; otherwise the action bar keeps the
			// look from the app theme.
			if (ViewModel.CircuitDesignVM != null) {
                SupportActionBar.SetHomeAsUpIndicator(ActionBarIcon.Create(Resource.Drawable.abc_ic_ab_back_mtrl_am_alpha,
                    _ViewModel.CircuitDesignVM.NavBarTextColor));
				this.SetStatusColorWithActionBarColor(ViewModel.CircuitDesignVM.NavBarBackgroundColor.ToAndroidColor());
				var background = new SupportActionBarCircuitBackgroundDrawable(ViewModel.CircuitDesignVM);
				SupportActionBar.SetBackgroundDrawable(background);
			}
 
		}

		protected override string GetActionBarTitle()
		{
			// An empty title leaves the action bar without text.
			return "";
		}

		public override string ScreenName()
		{
            // Relies on ViewModel having been set in OnCreate; a null view model makes this throw.
            return ViewModel.AnalyticsTitle;
		}
	}
}
