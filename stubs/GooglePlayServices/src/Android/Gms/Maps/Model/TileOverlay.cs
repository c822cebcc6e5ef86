// Stand-in for Android.Gms.Maps.Model.TileOverlay (Google Play Services): tiles drawn over a map.
namespace Android.Gms.Maps.Model
{
	public class TileOverlay : Java.Lang.Object
	{
		internal TileOverlay (TileOverlayOptions options)
		{
			TileProvider = options.TileProvider;
			FadeIn = options.FadeIn;
			ZIndex = options.ZIndex;
		}

		public ITileProvider TileProvider { get; private set; }
		public bool FadeIn { get; private set; }
		public float ZIndex { get; private set; }
	}
}
