/*
 * Shows a single item on a Google map. NewInstance stores the contract name in the fragment
 * arguments and keeps the view model as a property. OnCreate requests the map, and OnMapReady then
 * builds the marker, turns on the user's location and zoom controls, applies the app's custom
 * tiles and centers the camera on the item.
 */
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// One item on a map, at the single-item zoom, over the app's tiles; its marker comes from the
	/// contract's marker generator, looked up as in ItemsMapFragment.
	/// </summary>
	public class ItemMapFragment : SupportMapFragment, IOnMapReadyCallback
	{
		public ItemViewModel ViewModel { get; set; }

		public static ItemMapFragment NewInstance (string contract, ItemViewModel vm)
		{
			var bundle = new Bundle ();
			bundle.PutString ("contract", contract);
			return new ItemMapFragment { Arguments = bundle, ViewModel = vm };
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			GetMapAsync (this);
		}

		public void OnMapReady (GoogleMap googleMap)
		{
			var contract = Arguments.GetString ("contract");
			// The generator registered for the contract comes first, then the one under
			// "itemsmapbasemarkergenerator", then DefaultMarkerOptionsGenerator, so a marker is
			// always built.
			var markerGenerator = DI.GetService<IMarkerOptionsGenerator> (contract)
				?? DI.GetService<IMarkerOptionsGenerator> ("itemsmapbasemarkergenerator")
				?? new DefaultMarkerOptionsGenerator ();
			var item = ViewModel.GetItem ();

			googleMap.MyLocationEnabled = true;
			googleMap.UiSettings.ZoomControlsEnabled = true;
			googleMap.UiSettings.MyLocationButtonEnabled = true;
			googleMap.UseCustomMapTiles (MobileDirectory.AppTilesDirectory, Activity);
			googleMap.AddMarker (markerGenerator.MarkerOptionsForItem (Activity, item));
			// The camera moves without animation to the item's latitude and longitude at the
			// single-item zoom.
			googleMap.MoveCamera (CameraUpdateFactory.NewLatLngZoom (new LatLng (item.Latitude, item.Longitude), (float)AResource.Map.ZoomForSingleItem));
		}
	}
}
