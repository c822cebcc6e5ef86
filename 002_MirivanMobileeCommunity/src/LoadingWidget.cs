/*
 * Shows or hides a loading layout according to the booleans emitted by an ILoadingViewModel's
 * ShowLoaderObs. The subscription is made when the widget is attached or gets a view model. It is
 * disposed on detach, or before a new view model is bound. CircuitsCarouselWidget sets and clears
 * this widget's view model alongside its own bindings.
 */
using System;
using System.Reactive.Disposables;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class LoadingWidget : RelativeLayout, ReactiveUI.IViewFor<ILoadingViewModel>
	{
		private CompositeDisposable _subscribers;
		public LoadingWidget (Context context) : base (context) {
			Initialize ();
		}

		public LoadingWidget (Context context, IAttributeSet attrs) : base (context, attrs) {
			Initialize ();
		}

		public LoadingWidget (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) {
			Initialize ();
		}

		private void Initialize () {
			Inflate (Context, Resource.Layout.widget_loading, this);
		}

		private void SetupBindings () {
			// Subscribes only with a view model and no existing subscription, so the attach and
			// setter paths together do not subscribe twice.
			if (ViewModel != null && _subscribers == null) {
				_subscribers = new CompositeDisposable ();

				var subscriber = ViewModel.ShowLoaderObs.Subscribe ((showLoader) => {
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						// True makes the widget visible; false uses Gone, so the hidden loader
						// takes no layout space. The change is dispatched to the UI thread, where
						// view properties are set.
						Visibility = showLoader ? ViewStates.Visible : ViewStates.Gone;
					});
				});

				_subscribers.Add (subscriber);
			}
		}

		private void TearDownBindings () {
			if (_subscribers != null) {
				_subscribers.Dispose ();
				_subscribers = null;
			}
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			SetupBindings ();
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
			TearDownBindings ();
		}

		private ILoadingViewModel _ViewModel;
		public ILoadingViewModel ViewModel {
			get { return _ViewModel; }
			set {
				_ViewModel = value;
				// Setting null disposes the subscription and leaves visibility at its last value.
				TearDownBindings ();
				SetupBindings ();
			}
		}

		object ReactiveUI.IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (ILoadingViewModel)value; }
		}
	}
}
