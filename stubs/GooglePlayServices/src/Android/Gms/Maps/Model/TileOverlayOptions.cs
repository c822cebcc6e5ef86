// Stand-in for Android.Gms.Maps.Model.TileOverlayOptions (Google Play Services): the provider, fade-in and
// z-index of a tile overlay.
namespace Android.Gms.Maps.Model
{
	public class TileOverlayOptions : Java.Lang.Object
	{
		public TileOverlayOptions ()
		{
			FadeIn = true;
		}

		public ITileProvider TileProvider { get; private set; }
		public bool FadeIn { get; private set; }
		public float ZIndex { get; private set; }

		public TileOverlayOptions InvokeTileProvider (ITileProvider tileProvider)
		{
			TileProvider = tileProvider;
			return this;
		}

		public TileOverlayOptions InvokeFadeIn (bool fadeIn)
		{
			FadeIn = fadeIn;
			return this;
		}

		public TileOverlayOptions InvokeZIndex (float zIndex)
		{
			ZIndex = zIndex;
			return this;
		}
	}
}
