// Stand-in for Android.Gms.Maps.CameraUpdate (Google Play Services): a move of a map's camera.
using System;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public class CameraUpdate : Java.Lang.Object
	{
		readonly Func<GoogleMap, CameraPosition> _move;

		internal CameraUpdate (Func<GoogleMap, CameraPosition> move)
		{
			_move = move;
		}

		internal CameraPosition Apply (GoogleMap map)
		{
			return _move (map);
		}
	}
}
