// Stand-in for SharpKml.Base.Color32 (SharpKml): a KML colour, written in KML as hex aabbggrr.
using System.Globalization;

namespace SharpKml.Base
{
	public struct Color32
	{
		public Color32 (byte alpha, byte blue, byte green, byte red)
		{
			Alpha = alpha;
			Blue = blue;
			Green = green;
			Red = red;
		}

		public byte Alpha { get; private set; }
		public byte Blue { get; private set; }
		public byte Green { get; private set; }
		public byte Red { get; private set; }

		public static Color32 Parse (string value)
		{
			var abgr = uint.Parse (value.Trim ().TrimStart ('#'), NumberStyles.HexNumber);
			return new Color32 ((byte)(abgr >> 24), (byte)(abgr >> 16), (byte)(abgr >> 8), (byte)abgr);
		}
	}
}
