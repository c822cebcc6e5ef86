/*
 * Shows an ItemsViewModel's geolocated items on a Google map through the QTMapFragment base, which
 * groups points into buckets and asks this class for bucket limits, markers and click handling.
 * The view model comes either directly from NewInstance(vm) or, when only item ids are given, is
 * rebuilt in OnCreate from the ids and cell height stored in the arguments. While the fragment is
 * resumed, changes to ViewModel.Items trigger RefreshItems on the UI thread; the subscription is
 * dropped in OnPause.
 */
using System;
using Android.Gms.Maps;
using ReactiveUI;
using System.Collections.Generic;
using Android.OS;
using System.Reactive.Disposables;
using System.Linq;
using Android.App;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Com.Nostra13.Universalimageloader.Core;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class ItemsMapFragment : QTMapFragment
	{
		CompositeDisposable _subscribers;
        IMarkerOptionsGenerator _markerGenerator;
        string _contract;

        public static class Customize {
            /// <summary>
            /// Optional global hook that replaces the default bucket-limit formula, used only when
            /// a view model is present.
            /// </summary>
            public static Func<QTBounds, GoogleMap, IEnumerable<ProximityElement<ItemViewModel>>, int> OnGetCurrentBucketLimit;
        }

        public ItemsViewModel ViewModel {
            get;
            set;
        }

        public static ItemsMapFragment NewInstance (string contract, float cellHeight, List<Item> items = null)
		{
			var frag = new ItemsMapFragment ();
			var bundle = new Bundle ();
			// Only the ids go into the bundle; OnCreate looks each one up again with Item.Find to
			// rebuild the view model.
			if (items != null)
				bundle.PutStringArray("ids", items.Select((i) => { return i.Id; }).ToArray());

            bundle.PutString("contract", contract);
			bundle.PutFloat("cellheight", cellHeight);
			frag.Arguments = bundle;

			return frag;
		}

        public static ItemsMapFragment NewInstance (ItemsViewModel vm)
        {
            var frag = new ItemsMapFragment ();
            var bundle = new Bundle ();
            bundle.PutString("contract", vm.Parent.CustomId);
            bundle.PutFloat("cellheight", vm.Cellheight);
            frag.Arguments = bundle;
            frag.ViewModel = vm;

            return frag;
        }

        public override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            if (Arguments.ContainsKey("ids")) {
                IEnumerable<Item> items = Arguments.GetStringArray("ids").Select((id) => Item.Find(id));
                float cellHeight = Arguments.GetFloat("cellheight");
                ViewModel = new ItemsViewModel(items, cellHeight, "", null, null, null, null);
            }

            _contract = Arguments.GetString("contract");
            // Marker generator lookup: contract-specific first, then the shared
            // "itemsmapbasemarkergenerator" key, then DefaultMarkerOptionsGenerator.
            this._markerGenerator = DI.GetService<IMarkerOptionsGenerator>(_contract);
            if (_markerGenerator == null) {
                _markerGenerator = DI.GetService<IMarkerOptionsGenerator>("itemsmapbasemarkergenerator");
            }
            if (_markerGenerator == null) {
                _markerGenerator = new DefaultMarkerOptionsGenerator();
            }
        }

        public override void OnResume ()
		{
			base.OnResume ();
			// The set is created before the view model check, so OnPause finds a set to dispose in
			// both cases.
			_subscribers = new CompositeDisposable ();
            if (ViewModel == null)
                return;
            var s = ViewModel.Items.Changed.Subscribe (_ => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>{
                    RefreshItems(Items());
                });
            });
            _subscribers.Add (s);
		}

		public override void OnPause ()
		{
			base.OnPause ();
			if (_subscribers != null) {
				_subscribers.Dispose ();
				_subscribers = null;
			}
		}

		protected override int GetCurrentBucketLimit (QTBounds window)
		{
			if (Customize.OnGetCurrentBucketLimit != null && ViewModel != null) {
                return Customize.OnGetCurrentBucketLimit(window, Map, this.ViewModel.Items);
            }
			// Default limit: item count divided by 2 to the power (zoom − 4), with an exponent of
			// at least 1, truncated to int. Example: 400 items at zoom 10 gives 400 / 64 = 6; at
			// zoom 3 the exponent is 1, giving 200.
			return (int)(Items().Count() / Math.Pow(2, Math.Max(1, Map.CameraPosition.Zoom - 4)));
		}

		protected override System.Collections.Generic.IEnumerable<Geolocalizable> Items ()
		{
			if (ViewModel != null && ViewModel.Items != null) {
				return ViewModel.Items;
			} else {
				return new Geolocalizable[0];	
			}
		}

		protected override void OnBucketClick (QTBucket bucket)
		{
            DI.GetService<IAnalyticsClient>(null).SendEvent(new AnalyticsEvent("Action Utilisateur", "Punaise Sélectionnée", "Punaise Sélectionnée", bucket.Count));
            // Logs the selection with the bucket size, then selects every point in the bucket; a
            // point that is not a ProximityElement<ItemViewModel> becomes null in the array.
            ViewModel.SelectItems.Execute(Array.ConvertAll<Geolocalizable,ProximityElement<ItemViewModel>>(bucket.Points.ToArray(), x=> x as ProximityElement<ItemViewModel>));
        }

        protected override MarkerOptions MarkerOptionsForBucket (QTBucket bucket)
		{
            // A bucket holding one point gets the marker for that single item; larger buckets get
            // a grouped marker from the generator.
            if (bucket.Count == 1) {
                return this._markerGenerator.MarkerOptionsForItem(this.Activity, (bucket.Points.ElementAt(0) as ProximityElement<ItemViewModel>).Element.GetItem());
            }
            return this._markerGenerator.MarkerOptionsForQTBucket(this.Activity, bucket);
        }

		protected override void OnMapIsReady ()
		{
			Map.MyLocationEnabled = true;
			Map.UiSettings.ZoomControlsEnabled = true;
			Map.UiSettings.MyLocationButtonEnabled = true;
		}
    }
}
