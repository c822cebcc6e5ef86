/*
 * Shows every circuit as a pin on a Google map and, when one is selected, draws its KML route.
 * GetMapAsync delivers the map to OnMapReady, which adds one marker per pin, records marker id to
 * pin, and subscribes to SelectedPin. Tapping a marker selects its pin, tapping the map deselects,
 * and tapping an info window opens the pin's detail. Each selection change drops the pending KML
 * subscription and any drawn polylines. A null selection then fits the camera to all pins, while a
 * pin loads its KML and centres on the route.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Reactive.Linq;
using ReactiveUI;
using System.Reactive.Disposables;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class CircuitsMapFragment : SupportMapFragment, IOnMapReadyCallback, GoogleMap.IOnMarkerClickListener
	{
		#region Constructor
		public static CircuitsMapFragment NewInstance()
		{
			return new CircuitsMapFragment();
		}
		#endregion
		#region ViewModel
		public CircuitsMapViewModel ViewModel { get; set; }
		#endregion
		#region Life cycle
		Dictionary<string, CircuitPinViewModel> _pinsForMarker;
		GoogleMap _googleMap;
		List<Polyline> _currentKmlPolylines;
		CompositeDisposable _subs;
		/// <summary>
		/// Holds at most one KML subscription; assigning a new one disposes the old. It is added to
		/// _subs so OnDestroy disposes it as well.
		/// </summary>
		SerialDisposable _pinSub = new SerialDisposable();

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			_pinsForMarker = new Dictionary<string, CircuitPinViewModel>();
			GetMapAsync(this);
			_subs = new CompositeDisposable();
			_subs.Add(_pinSub);
		}

		public void OnMapReady(GoogleMap googleMap)
		{
			googleMap.UiSettings.CompassEnabled = true;
			googleMap.UiSettings.MyLocationButtonEnabled = true;
			googleMap.UiSettings.ZoomControlsEnabled = true;
			googleMap.UiSettings.MapToolbarEnabled = true;
			googleMap.MyLocationEnabled = true;
			_googleMap = googleMap;
			AddCircuitPins(googleMap);
			googleMap.SetOnMarkerClickListener(this);
			googleMap.MapClick += googleMap_MapClick;
			googleMap.InfoWindowClick += googleMap_InfoWindowClick;

			// WhenAnyValue emits the current SelectedPin at once, so the camera is fitted when the
			// map becomes ready.
			var sub = ViewModel.WhenAnyValue(vm => vm.SelectedPin)
			                   .Subscribe(selectedPin =>
			                              {
											// Setting null disposes any pending KML subscription
											// before the new selection is handled.
											_pinSub.Disposable = null;
											ClearCurrentKml();
											if (selectedPin == null)
											{
												_googleMap.MoveCameraToMarkers(ViewModel.CircuitsPins, Activity);
											}
											else
											{
												PinSelected(selectedPin);
											}
										});
			_subs.Add(sub);
		}

		void googleMap_InfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
		{
			_pinsForMarker[e.Marker.Id].NavigateToDetail();
		}

		void googleMap_MapClick(object sender, GoogleMap.MapClickEventArgs e)
		{
			ViewModel.DeselectSelectedPin.Execute(null);
		}

		public override void OnResume()
		{
			base.OnResume();
			// Each resume starts with no pin selected. The action bar goes back to standard mode
			// and loses the tabs that the summary fragment adds.
			ViewModel.DeselectSelectedPin.Execute(null);
			((BaseActivity)Activity).SupportActionBar.NavigationMode = Android.Support.V7.App.ActionBar.NavigationModeStandard;
			((BaseActivity)Activity).SupportActionBar.RemoveAllTabs();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (_subs != null)
			{
				// The map handlers exist only if OnMapReady ran, so they are unhooked only then.
				if (_googleMap != null)
				{
					_googleMap.MapClick -= googleMap_MapClick; 
					_googleMap.InfoWindowClick -= googleMap_InfoWindowClick;
				}
				_subs.Dispose();
				_subs = null;
			}
		}

		#endregion
		#region Pin and map interaction
		public bool OnMarkerClick(Android.Gms.Maps.Model.Marker marker)
		{
			var pin = _pinsForMarker[marker.Id];
			ViewModel.SelectPin.Execute(pin);
			// Returning false keeps the map's default marker behaviour of centring and showing the
			// info window.
			return false;
		}

		void PinSelected (CircuitPinViewModel selectedPin)
		{
			IDisposable disposable = null;
			// Declared before assignment so the continuation below can dispose this same
			// subscription.
			disposable = selectedPin
				.KmlObs
				.WhereNotNull()
				.Subscribe(kml =>
				{
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
						// The KML is loaded in a task. The continuation runs on the context
						// captured inside the dispatcher call, centres the camera on the
						// polylines, and disposes the subscription, so only the first non-null KML
						// is drawn.
						var loadAndCenter = new TaskFactory().StartNew(() => {
							_currentKmlPolylines = _googleMap.LoadKMLFile(kml);
						});
						loadAndCenter.ContinueWith(a => {
							_googleMap.MoveCameraToPolylines(_currentKmlPolylines, Activity);
							disposable.Dispose();
						}, TaskScheduler.FromCurrentSynchronizationContext());
					});
				});
			_pinSub.Disposable = disposable;
		}

		/// <summary>
		/// Removes the route from the map and forgets the list, so the next selection starts clean.
		/// </summary>
		void ClearCurrentKml()
		{
			if (_currentKmlPolylines != null)
			{
				foreach (var polyline in _currentKmlPolylines)
				{
					polyline.Remove();
				}
				_currentKmlPolylines.Clear();
				_currentKmlPolylines = null;
			}
		}

		void AddCircuitPins (GoogleMap googleMap)
		{
			foreach (var circuitPin in ViewModel.CircuitsPins)
			{
				var markerOptions = MarkerFromCircuitPin(circuitPin);
				var marker = googleMap.AddMarker(markerOptions);
				_pinsForMarker.Add(marker.Id, circuitPin);
			}
		}

		MarkerOptions MarkerFromCircuitPin (CircuitPinViewModel pin)
		{
			var markerOptions = new MarkerOptions();
			markerOptions.SetPosition(new LatLng(pin.Coordinate.Latitude, pin.Coordinate.Longitude));
			markerOptions.SetTitle(pin.Title);
			var circuitPinDrawable = new CircuitPinDrawable(pin.PinIcon, pin.LocomotionIcon, CVColor.WhiteColor);
			// The pin icon is rendered to a bitmap at its intrinsic size.
			var bitmap = circuitPinDrawable.ToBitmap(circuitPinDrawable.IntrinsicWidth, circuitPinDrawable.IntrinsicHeight);
			markerOptions.SetIcon(BitmapDescriptorFactory.FromBitmap(bitmap));
			return markerOptions;
		}
		#endregion
	}
}
