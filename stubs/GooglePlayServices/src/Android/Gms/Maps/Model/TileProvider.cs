// Stand-in for Android.Gms.Maps.Model.TileProvider (Google Play Services): the tile that says "no tile here".
namespace Android.Gms.Maps.Model
{
	public static class TileProvider
	{
		public static readonly Tile NoTile = new Tile (-1, -1, null);
	}
}
