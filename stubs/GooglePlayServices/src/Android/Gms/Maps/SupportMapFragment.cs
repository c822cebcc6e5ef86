// Stand-in for Android.Gms.Maps.SupportMapFragment (Google Play Services): a Support fragment showing a
// map. The map is laid out when the fragment first resumes: then the GetMapAsync callbacks run and the
// map raises its first camera change, on the main thread, as on a phone. Its view is the map's surface: a view
// made again (the fragment shown again) holds a new, empty map, laid out on the next resume.
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps
{
	public class SupportMapFragment : Android.Support.V4.App.Fragment
	{
		readonly List<IOnMapReadyCallback> _waiting = new List<IOnMapReadyCallback> ();
		bool _laidOut, _viewMade;

		public SupportMapFragment ()
		{
			Map = new GoogleMap ();
		}

		public static SupportMapFragment NewInstance ()
		{
			return new SupportMapFragment ();
		}

		public GoogleMap Map { get; private set; }

		public void GetMapAsync (IOnMapReadyCallback callback)
		{
			if (_laidOut)
				Looper.PostToMain (() => callback.OnMapReady (Map));
			else
				_waiting.Add (callback);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (_viewMade) {
				Map = new GoogleMap ();
				_laidOut = false;
			}
			_viewMade = true;
			return new FrameLayout (Activity);
		}

		public override void OnResume ()
		{
			base.OnResume ();
			if (!_laidOut)
				Looper.PostToMain (() => {
					_laidOut = true;
					foreach (var callback in _waiting)
						callback.OnMapReady (Map);
					_waiting.Clear ();
					Map.RaiseCameraChange ();
				});
		}
	}
}
