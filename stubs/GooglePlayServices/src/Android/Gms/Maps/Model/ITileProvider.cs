// Stand-in for Android.Gms.Maps.Model.ITileProvider (Google Play Services): supplies the images of a tile overlay.
namespace Android.Gms.Maps.Model
{
	public interface ITileProvider
	{
		Tile GetTile (int x, int y, int zoom);
	}
}
