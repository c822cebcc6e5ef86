/*
 * Serves map tiles from PNG files laid out as dirPath/zoom/x/y.png and returns NoTile where no
 * file exists.
 */
using System;
using Android.Graphics;
using Android.Gms.Maps.Model;
using Java.Lang;
using System.IO;
using Mirivan;
using Android.Content;

namespace Mirivan.Mobile.Toolkit
{
	public class FileTileProvider : Java.Lang.Object, ITileProvider
	{
		Context _context;
		string _dirPath;

		public FileTileProvider(Context context, string dirPath)
		{
			_context = context;
			_dirPath = dirPath;
		}

		public Tile GetTile(int x, int y, int zoom)
		{
			string s = Path.Combine(Path.Combine(
				new [] { _dirPath }), 
				zoom.ToString(), 
				x.ToString(),
				y.ToString()+".png"
			);

			if (File.Exists (s))
			{
				// Tiles are declared as 256 by 256 pixels, and the file bytes are passed on
				// unchanged.
				return new Tile(
					256, 
					256, 
					File.ReadAllBytes(s)
				);
			}

			return TileProvider.NoTile;
		}
	}
}
