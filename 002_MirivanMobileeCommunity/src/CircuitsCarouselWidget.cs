/*
 * Binds a CircuitsViewModel to a pager of circuit pages, with a loading overlay and a page
 * indicator. Bindings are made when the widget is attached to a window or given a view model. They
 * are dropped on detach, or before a new view model is bound. Each binding builds a fresh
 * CircuitsPagerAdapter over a list copy of the circuits and subscribes to the collection's Changed
 * events, which refresh that copy and the indicator on the UI thread. The adapter asks OnGetView
 * for each page's view and turns a click on a page into SelectCircuitCommand for that circuit.
 */
using System;
using System.Reactive.Disposables;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;

using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity.Legacy;
using Android.Support.V4.App;

namespace Mirivan.Mobile.eCommunity
{
	public class CircuitsCarouselWidget : RelativeLayout, ReactiveUI.IViewFor<CircuitsViewModel>
	{
		private CompositeDisposable _subscribers;

		private LoadingWidget _loadingWidget;
		private Android.Support.V4.View.ViewPager _pager;
		private PagerIndicator _indicator;
		private CircuitsPagerAdapter _pagerAdapter;

		/// <summary>
		/// Forwards to the current adapter, which exists only after a view model has been bound, so
		/// this property is usable only from then on; the value is carried over when a later
		/// binding replaces the adapter.
		/// </summary>
		public Func<ProximityElement<CircuitViewModel>, View> OnGetView {
			get { return _pagerAdapter.OnGetView; }
			set { _pagerAdapter.OnGetView = value; }
		}

		public CircuitsCarouselWidget (Context context) : base (context) {
			Initialize ();
		}

		public CircuitsCarouselWidget (Context context, IAttributeSet attrs) : base (context, attrs) {
			Initialize ();
		}

		public CircuitsCarouselWidget (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) {
			Initialize ();
		}

		private void Initialize () {
			Inflate (Context, Resource.Layout.widget_circuits_carousel, this);

			_loadingWidget = this.FindViewById<LoadingWidget> (Resource.Id.loading_widget); 
			_pager = this.FindViewById<Android.Support.V4.View.ViewPager> (Resource.Id.pager);
			_pager.SetPageTransformer (true, new ZoomOutPageTransformer ());
			_pager.OffscreenPageLimit = 3;
			_indicator = new PagerIndicator (Context);
			_indicator.AttachViewPager (_pager);
			_indicator.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			this.FindViewById<RelativeLayout> (Resource.Id.pager_indicator_container).AddView (_indicator);
		}

		private void SetupBindings () {
			// Runs only with a view model and no live subscriptions, so the attach path and the
			// ViewModel setter together bind once.
			if (ViewModel != null && _subscribers == null) {
				_loadingWidget.ViewModel = ViewModel;
				_subscribers = new CompositeDisposable ();
				var onGetView = _pagerAdapter != null ? _pagerAdapter.OnGetView : null;
				_pagerAdapter = new CircuitsPagerAdapter (ViewModel.Circuits);
				_pagerAdapter.OnGetView = onGetView;
				_pager.Adapter = _pagerAdapter;
				_pagerAdapter.CircuitsVM = ViewModel;

				// On every collection change the adapter gets a new list copy and the indicator is
				// resized; for example 1 circuit hides the indicator, while 3 circuits show it
				// with three pages.
				var d = new Action<NotifyCollectionChangedEventArgs> (args => {
					CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
						_pagerAdapter.UpdateCircuits (ViewModel.Circuits.ToList());
						_indicator.PageCount = ViewModel.Circuits.Count;
						if (_indicator.PageCount < 2) {
							_indicator.Visibility = ViewStates.Gone;
						} else {
							_indicator.Visibility = ViewStates.Visible;
						}
					});
				});

				var subscriber = ViewModel.Circuits.Changed.Subscribe (d);
				_subscribers.Add (subscriber);
			}
		}

		/// <summary>
		/// Disposing ends the Changed subscription; with no subscriptions it only clears the
		/// loading widget's view model, so it can run more than once.
		/// </summary>
		private void TearDownBindings () {
			if (_subscribers != null) {
				_subscribers.Dispose ();
				_subscribers = null;
			}

			_loadingWidget.ViewModel = null;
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

		private CircuitsViewModel _ViewModel;
		public CircuitsViewModel ViewModel {
			get { return _ViewModel; }
			// Tears down before binding so the previous view model's subscription is dropped;
			// assigning null leaves the widget unbound.
			set {
				_ViewModel = value;
				TearDownBindings ();
				SetupBindings ();
			}
		}

		object ReactiveUI.IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (CircuitsViewModel)value; }
		}
	}

	/// <summary>
	/// Serves one page per circuit from a private list copy, so later changes to the source
	/// collection reach the pager only through UpdateCircuits.
	/// </summary>
	class CircuitsPagerAdapter : Android.Support.V4.View.PagerAdapter {
		public Func<ProximityElement<CircuitViewModel>, View> OnGetView { get; set; }
		public CircuitsViewModel CircuitsVM { get; set; }
		IEnumerable<ProximityElement<CircuitViewModel>> _circuits;

		public CircuitsPagerAdapter (IEnumerable<ProximityElement<CircuitViewModel>> circuits) {
			if (circuits != null) {
				_circuits = circuits.ToList();	
			} else {
				_circuits = new List<ProximityElement<CircuitViewModel>> ();
			}
		}

		/// <summary>
		/// The list swap and the pager notification happen together on the UI thread.
		/// </summary>
		public void UpdateCircuits (IEnumerable<ProximityElement<CircuitViewModel>> circuits) {
			CVUIThreadDispatcher.SharedDispatcher.Invoke (() => {
				_circuits = circuits.ToList();	
				NotifyDataSetChanged();
			});
		}

		public override int Count
		{
			get { return _circuits.Count(); }
		}

		/// <summary>
		/// Throws if OnGetView is unset. The page's index is stored in its Tag so the click handler
		/// can tell which circuit it shows.
		/// </summary>
		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			Assert.ThrowIfNull (OnGetView, "OnGetView");

			var circuit = _circuits.ElementAt (position);
			var view = OnGetView(circuit);
			view.Click += view_Click;
			view.Tag = position;
			container.AddView (view);
			return view;
		}

		void view_Click (object sender, EventArgs e)
		{
			if (CircuitsVM != null) {
				var tag = ((View)sender).Tag;
				// The index is looked up in the view model's Circuits collection, not in this
				// adapter's list copy.
				CircuitsVM.SelectCircuitCommand.Execute(CircuitsVM.Circuits.ElementAt((int)tag));
			}
		}

		public override void DestroyItem(ViewGroup container, 
			int position, Java.Lang.Object @object)
		{
			container.RemoveView ((View)@object);
		}

		public override bool IsViewFromObject(View view, Java.Lang.Object @object)
		{
			return view == @object;
		}

		/// <summary>
		/// Returning PositionNone makes the pager destroy and rebuild every page after
		/// NotifyDataSetChanged, so each page's view and Tag come from the new list.
		/// </summary>
		public override int GetItemPosition(Java.Lang.Object @object)
		{
			return PositionNone;
		}
	}
}
