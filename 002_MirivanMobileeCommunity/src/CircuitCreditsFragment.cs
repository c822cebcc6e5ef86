/*
 * Shows credits HTML from the host activity's view model in a WebView. OnCreate takes the view
 * model from the activity, which must implement IViewFor<CircuitCreditsViewModel>. The
 * subscription to Content lasts only from OnResume to OnPause. It is held in _resumed and disposed
 * on pause, so a paused fragment stops reloading the page.
 */
using System;
using System.Reactive.Disposables;
using Android.Webkit;
using ReactiveUI;
using Android.Views;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{ 
    public class CircuitCreditsFragment : BaseFragment
    {
        private CircuitCreditsViewModel _viewModel;
        private WebView _webview;
        private CompositeDisposable _resumed;

        public override void OnCreate (Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);

            // If the activity does not implement this interface, the cast throws
            // InvalidCastException.
            _viewModel = ((IViewFor<CircuitCreditsViewModel>)Activity).ViewModel;
        }

        public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate (AResource.Layout.FragmentWebview, null);

            _webview = view.FindViewById<WebView> (Resource.Id.webview);

            return view;
        }

        public override void OnResume ()
        {
            base.OnResume ();

            // What is subscribed here lasts until the next pause.
            _resumed = new CompositeDisposable ();
            _resumed.Add (
                _viewModel.WhenAnyValue (vm => vm.Content)
                         .Subscribe ((credits) => {
                // Each emitted Content value replaces the whole page. With a null base URL,
                // relative links in the HTML have no base to resolve against.
                _webview.LoadDataWithBaseURL(null, credits, "text/html", "utf-8", null);

            }));


            _webview.Setup(Activity, null, true, false);
        }

        public override void OnPause ()
        {
            base.OnPause ();
            // Disposing ends the Content subscription. Setting the field to null keeps a second
            // pause from disposing it again.
            if (_resumed != null) {
                _resumed.Dispose ();
                _resumed = null;
            }
        }
    }
}
