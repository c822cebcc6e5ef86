// Stand-in for Android.Gms.Maps.Model.Tile (Google Play Services): one square image of a tile overlay.
namespace Android.Gms.Maps.Model
{
	public class Tile : Java.Lang.Object
	{
		public Tile (int width, int height, byte[] data)
		{
			Width = width;
			Height = height;
			Data = data;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public byte[] Data { get; private set; }
	}
}
