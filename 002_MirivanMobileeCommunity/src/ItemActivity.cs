/*
 * Shows one item through an ItemFragment once the ItemViewModel from the Intent has finished
 * loading. OnCreate sets the single-fragment layout, finds the status text view and subscribes to
 * three view model properties. Each time ShowLoader is false, SetupFragment calls GetItem and
 * replaces the container's fragment; ShowStatusText and StatusText drive the status label. Every
 * callback runs on the UI thread through CVUIThreadDispatcher. The action bar title and the
 * analytics name both come from the view model.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Content;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using Android.Content.PM;
using Android.Support.V7.Widget;
using Android.Widget;
using i18nNet;

using System.Linq;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// The item activity is used to display an item from a different component : 
    /// Document, Map, Risk 
    /// </summary>
    [Activity(Theme="@style/AppTheme"
              ,UiOptions=UiOptions.SplitActionBarWhenNarrow
              ,ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ItemActivity
        : BaseActivity
        , IViewFor<ItemViewModel>
        , IActivatable
    {
        #region constants and fields
        public const string ExtraViewModel = "viewmodel";
        private bool _isDisplayingDetail = true;

        #endregion
        #region IViewFor
        public ItemViewModel ViewModel
        {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }
        ItemViewModel _ViewModel;
        /// <summary>
        /// Untyped IViewFor access goes straight to the field; setting a value of another type
        /// throws InvalidCastException at the cast.
        /// </summary>
        object IViewFor.ViewModel { 
            get { return _ViewModel; }
            set { _ViewModel = (ItemViewModel)value; }
        }
        #endregion


        #region events management & overrides
        TextView _statusTextView;

        protected override void OnCreate (Bundle savedInstanceState)
        {
            // Read before base.OnCreate; SetupLoadingBindings and the title both use it without a
            // null check.
            ViewModel = Intent.GetExtra<ItemViewModel> (ExtraViewModel);

            base.OnCreate (savedInstanceState);
            if (ShouldReturnAfterBaseCreate ())
                return;
            SetContentView (AResource.Layout.ActivitySingleFragment);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);// add the iterms activity to the stack back

            // Must be found before SetupLoadingBindings, because WhenAnyValue emits the current
            // value on subscribing and the status callbacks write to this view.
            _statusTextView = FindViewById<TextView> (AResource.Id.StatusTextView);
            SetupLoadingBindings();
        }


        protected override void OnResume ()
        {
            base.OnResume ();

        }

        private void SetupFragment()
        {
            // GetItem runs on the view model before the fragment is built from that view model.
            ViewModel.GetItem();
            
            // Instanciate the right fragment using the item type and the specific data
            var fragment = ItemFragment.NewInstance(ViewModel);
            Android.Support.V4.App.FragmentTransaction fragmentTransaction = SupportFragmentManager.BeginTransaction ();
            // Replace, so each call swaps out the fragment already in the container.
            fragmentTransaction.Replace (AResource.Id.FragmentContainer, fragment);
            fragmentTransaction.Commit ();
        }

        private void SetupLoadingBindings()
        {
            IDisposable disposable = null;
            // If loading has already finished when this subscribes, the initial false value builds
            // the fragment at once.
            disposable = ViewModel.WhenAnyValue (vm => vm.ShowLoader)
                .Subscribe (showLoader => 
                    {
                        CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>
                            { 
                                // The fragment is set up before the progress indicator is hidden,
                                // inside the same UI-thread callback.
                                if(showLoader == false) {SetupFragment();}
                                SetProgressBarIndeterminateVisibility (showLoader);
                            });
                    });
            RegisterDisposable (disposable);

            disposable = ViewModel.WhenAnyValue (vm => vm.ShowStatusText)
                .Subscribe (showStatus => 
                    {
                        CVUIThreadDispatcher.SharedDispatcher.Invoke(()=>
                        {
                            // Gone rather than Invisible, so the hidden label takes no layout
                            // space.
                            _statusTextView.Visibility = showStatus ? ViewStates.Visible : ViewStates.Gone;

                        });
                    });
            RegisterDisposable (disposable);

            disposable = ViewModel.WhenAnyValue (vm => vm.StatusText)
                .Subscribe (status => 
                            {
                                CVUIThreadDispatcher.SharedDispatcher.Invoke(()=> 
                                                                             _statusTextView.Text = status);
                            });
            RegisterDisposable (disposable);

        }
        #endregion

        #region implemented abstract members of BaseActivity
        public override string ScreenName()
        {
            return ViewModel.AnalyticsTitle;
        }
        #endregion

        #region implemented abstract members of BaseActivity
        protected override string GetActionBarTitle ()
        {
            // The view model's title goes through Translate before it is shown in the action bar.
            return ViewModel.Title.Translate();
        }
        #endregion
    }
}
