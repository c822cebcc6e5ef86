/*
 * Shows an HTML mini-game in a WebView bound to an ActionHtmlPackageViewModel, with a title bar, a
 * status line, a loader and a conclusion panel. The view model must be set, normally through
 * NewInstance, before OnCreateView runs, because every binding reads it directly. The page reports
 * its outcome by calling Win or Lose on the script object "Ecommunity", and JSInterface forwards
 * these calls to the view model. The view model's Show*, Status and ShowLoader values drive what
 * is visible. The page URL comes from LoadAsync and is loaded only once that task completes.
 */
using Android.Webkit;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using Android.Graphics;
using ActiveRecord.Mobile;

namespace Mirivan.Mobile.eCommunity
{
    public class ActionHtmlPackageFragment : BaseFragment
    {
        WebView _webview;
        ProgressBar _progressBar;
        TextView _statusTextview;
        TextView _conclusionTextview;
        RelativeLayout _conclusionLayout;
        TextView _titleTextview;
        ImageView _conclusionImageview;

        /// <summary>
        /// This factory is the only assignment of ViewModel in this code, and OnCreateView
        /// dereferences it without a null check.
        /// </summary>
        public static ActionHtmlPackageFragment NewInstance(ActionHtmlPackageViewModel viewmodel)
        {
            return new ActionHtmlPackageFragment()
            {
                ViewModel = viewmodel
            };
        }

        public ActionHtmlPackageViewModel ViewModel {
            get;
            set;
        }

        public override void OnCreate (Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = LayoutInflater.From (Activity).Inflate (Resource.Layout.fragment_action_html_package, container, false);

            _webview = view.FindViewById<WebView> (Resource.Id.webview);
            _progressBar = view.FindViewById<ProgressBar> (Resource.Id.progress_bar);
            _statusTextview = view.FindViewById<TextView> (Resource.Id.status_textview);
            _conclusionTextview = view.FindViewById<TextView> (Resource.Id.conclusion_textview);
            _conclusionLayout = view.FindViewById<RelativeLayout> (Resource.Id.conclusion_layout);
            _titleTextview = view.FindViewById<TextView> (Resource.Id.title_textview);
            _conclusionImageview = view.FindViewById<ImageView> (Resource.Id.imageview);

            _statusTextview.SetTextColor (Color.Black);
            _conclusionTextview.SetTextColor (Color.Black);
            _webview.Setup (Activity);
            // The bridge object is registered before LoadAsync supplies a URL, so the loaded page
            // already has "Ecommunity" available to its scripts.
            _webview.AddJavascriptInterface (new JSInterface (ViewModel), "Ecommunity");
            _conclusionTextview.Text = ViewModel.Conclusion;
            _titleTextview.Text = ViewModel.Title;
            _titleTextview.SetTextColor (ViewModel.TitleTextColor.ToAndroidColor ());
            _titleTextview.SetBackgroundColor (ViewModel.TitleBackgroundColor.ToAndroidColor ());

            // The conclusion image is fetched from a URL, so it can appear later than the rest of
            // the view.
            ImageViewTool.SetImageWithUrl (ViewModel.ConclusionImageUrl, _conclusionImageview);

            // WhenAnyValue sends the current value when subscribed and then each change. The
            // visibility of the conclusion panel and the WebView is therefore correct from the
            // start, and each change is passed to the UI-thread dispatcher before the views are
            // touched.
            ViewModel.WhenAnyValue (vm => vm.ShowConclusion)
                     .Subscribe ((show) => {
                         CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
                             _conclusionLayout.SetVisible(show);
                         });
                     });

            ViewModel.WhenAnyValue (vm => vm.ShowHtmlPackage)
                     .Subscribe ((show) => {
                         CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
                             _webview.SetVisible(show);
                         });
                     });

            ViewModel.WhenAnyValue (vm => vm.ShowLoader)
                     .Subscribe ((showloader) => {
                         _progressBar.SetVisible(showloader);
                     });

            ViewModel.WhenAnyValue (vm => vm.Status)
                     .Subscribe ((status) => {
                         _statusTextview.Text = status;
                     });

            // A null result leaves the WebView without a page. A non-null result is converted to a
            // string and loaded on the UI thread.
            ViewModel.LoadAsync ().ContinueWith ((t) => {
                if (t.Result != null) {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
                        _webview.LoadUrl (t.Result.ToString ());
                    });
                }
            });

            // This optional hook gets the inflated view and the view model after all bindings are
            // in place. When it is unset, the null-conditional call does nothing.
            ActionMiniGameFragment.Customize.AfterOnCreateView?.Invoke(view, ViewModel);

            return view;
        }
    }

    /// <summary>
    /// Export generates the Java method, and JavascriptInterface lets the WebView expose it to page
    /// script. Android invokes these methods on a WebView background thread, not the UI thread.
    /// </summary>
    public class JSInterface : Java.Lang.Object
    {
        ActionHtmlPackageViewModel _vm;

        public JSInterface (ActionHtmlPackageViewModel vm)
        {
            _vm = vm;
        }

        [Java.Interop.Export()]
        [Android.Webkit.JavascriptInterface]
        public void Win ()
        {
            _vm.Win ();
        }

        [Java.Interop.Export()]
        [Android.Webkit.JavascriptInterface]
        public void Lose ()
        {
            _vm.Lose ();
        }
    }
}
