// Stand-in for the Android host's image codecs (Skia): reads the size of PNG, JPEG and GIF images and writes
// ARGB pixels as baseline JPEG (YCbCr 4:4:4, the standard Huffman tables).
using System;
using System.IO;

namespace Android.Graphics
{
	internal static class ImageCodec
	{
		public static bool IsPng (byte[] data)
		{
			return data.Length > 8 && data [0] == 0x89 && data [1] == (byte)'P' && data [2] == (byte)'N' && data [3] == (byte)'G';
		}

		public static bool ReadSize (byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (IsPng (data) && data.Length >= 24) {
				width = BigEndian (data, 16);
				height = BigEndian (data, 20);
			} else if (data.Length > 10 && data [0] == (byte)'G' && data [1] == (byte)'I' && data [2] == (byte)'F') {
				width = data [6] | data [7] << 8;
				height = data [8] | data [9] << 8;
			} else if (data.Length > 4 && data [0] == 0xff && data [1] == 0xd8) {
				var i = 2;
				while (i + 9 < data.Length && data [i] == 0xff) {
					var marker = data [i + 1];
					var length = data [i + 2] << 8 | data [i + 3];
					if (marker >= 0xc0 && marker <= 0xcf && marker != 0xc4 && marker != 0xc8 && marker != 0xcc) {
						height = data [i + 5] << 8 | data [i + 6];
						width = data [i + 7] << 8 | data [i + 8];
						break;
					}
					i += 2 + length;
				}
			}
			return width > 0 && height > 0;
		}

		static int BigEndian (byte[] data, int offset)
		{
			return data [offset] << 24 | data [offset + 1] << 16 | data [offset + 2] << 8 | data [offset + 3];
		}

		#region JPEG

		static readonly byte[] ZigZag = {
			0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28,
			35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63
		};
		static readonly byte[] LumaQuant = {
			16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
			18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99
		};
		static readonly byte[] ChromaQuant = {
			17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99, 24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
			99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99
		};
		// Huffman tables of the JPEG standard (annex K.3): code counts per length 1-16, then the values.
		static readonly byte[] DcLumaBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
		static readonly byte[] DcChromaBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
		static readonly byte[] DcValues = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
		static readonly byte[] AcLumaBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
		static readonly byte[] AcLumaValues = {
			0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07, 0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08,
			0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0, 0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
			0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59,
			0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
			0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6,
			0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
			0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8, 0xf9, 0xfa
		};
		static readonly byte[] AcChromaBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
		static readonly byte[] AcChromaValues = {
			0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71, 0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91,
			0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0, 0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
			0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58,
			0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
			0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4,
			0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
			0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8, 0xf9, 0xfa
		};

		class BitWriter
		{
			readonly Stream _out;
			int _buffer, _count;

			public BitWriter (Stream output)
			{
				_out = output;
			}

			public void Write (int code, int length)
			{
				for (var i = length - 1; i >= 0; i--) {
					_buffer = _buffer << 1 | (code >> i & 1);
					if (++_count == 8) {
						_out.WriteByte ((byte)_buffer);
						if (_buffer == 0xff)
							_out.WriteByte (0);
						_buffer = _count = 0;
					}
				}
			}

			public void Flush ()
			{
				while (_count != 0)
					Write (1, 1);
			}
		}

		// Code and length of each value of a table given as counts per length and values.
		static void BuildCodes (byte[] bits, byte[] values, int[] codes, int[] lengths)
		{
			int code = 0, k = 0;
			for (var length = 1; length <= 16; length++) {
				for (var i = 0; i < bits [length - 1]; i++, k++) {
					codes [values [k]] = code++;
					lengths [values [k]] = length;
				}
				code <<= 1;
			}
		}

		public static byte[] EncodeJpeg (int[] argb, int width, int height, int quality)
		{
			quality = Math.Min (100, Math.Max (1, quality));
			var scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
			var quant = new int[2][];
			foreach (var t in new[] { 0, 1 }) {
				quant [t] = new int[64];
				var source = t == 0 ? LumaQuant : ChromaQuant;
				for (var i = 0; i < 64; i++)
					quant [t] [i] = Math.Min (255, Math.Max (1, (source [i] * scale + 50) / 100));
			}
			var output = new MemoryStream ();
			Action<int[]> marker = bytes => { foreach (var b in bytes) output.WriteByte ((byte)b); };
			marker (new[] { 0xff, 0xd8, 0xff, 0xe0, 0, 16, 'J', 'F', 'I', 'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
			for (var t = 0; t < 2; t++) {
				marker (new[] { 0xff, 0xdb, 0, 67, t });
				for (var i = 0; i < 64; i++)
					output.WriteByte ((byte)quant [t] [ZigZag [i]]);
			}
			marker (new[] { 0xff, 0xc0, 0, 17, 8, height >> 8, height & 0xff, width >> 8, width & 0xff, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 });
			var tables = new[] { Tuple.Create (0x00, DcLumaBits, DcValues), Tuple.Create (0x10, AcLumaBits, AcLumaValues),
				Tuple.Create (0x01, DcChromaBits, DcValues), Tuple.Create (0x11, AcChromaBits, AcChromaValues) };
			var codes = new int[4][];
			var lengths = new int[4][];
			for (var t = 0; t < 4; t++) {
				var table = tables [t];
				marker (new[] { 0xff, 0xc4, 0, 3 + 16 + table.Item3.Length, table.Item1 });
				output.Write (table.Item2, 0, 16);
				output.Write (table.Item3, 0, table.Item3.Length);
				codes [t] = new int[256];
				lengths [t] = new int[256];
				BuildCodes (table.Item2, table.Item3, codes [t], lengths [t]);
			}
			marker (new[] { 0xff, 0xda, 0, 12, 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 });
			var writer = new BitWriter (output);
			var previousDc = new int[3];
			var block = new double[64];
			for (var by = 0; by < height; by += 8) {
				for (var bx = 0; bx < width; bx += 8) {
					for (var component = 0; component < 3; component++) {
						for (var y = 0; y < 8; y++) {
							for (var x = 0; x < 8; x++) {
								var p = argb [Math.Min (by + y, height - 1) * width + Math.Min (bx + x, width - 1)];
								double r = p >> 16 & 0xff, g = p >> 8 & 0xff, b = p & 0xff;
								block [y * 8 + x] = component == 0 ? 0.299 * r + 0.587 * g + 0.114 * b - 128
									: component == 1 ? -0.168736 * r - 0.331264 * g + 0.5 * b : 0.5 * r - 0.418688 * g - 0.081312 * b;
							}
						}
						var t = component == 0 ? 0 : 1;
						EncodeBlock (writer, block, quant [t], ref previousDc [component], codes [t * 2], lengths [t * 2], codes [t * 2 + 1], lengths [t * 2 + 1]);
					}
				}
			}
			writer.Flush ();
			marker (new[] { 0xff, 0xd9 });
			return output.ToArray ();
		}

		static void EncodeBlock (BitWriter writer, double[] block, int[] quant, ref int previousDc, int[] dcCodes, int[] dcLengths, int[] acCodes, int[] acLengths)
		{
			var coefficients = new int[64];
			var rows = new double[64];
			for (var y = 0; y < 8; y++)
				for (var u = 0; u < 8; u++) {
					double sum = 0;
					for (var x = 0; x < 8; x++)
						sum += block [y * 8 + x] * Cosines [x * 8 + u];
					rows [y * 8 + u] = sum * (u == 0 ? Math.Sqrt (0.125) : 0.5);
				}
			for (var u = 0; u < 8; u++)
				for (var v = 0; v < 8; v++) {
					double sum = 0;
					for (var y = 0; y < 8; y++)
						sum += rows [y * 8 + u] * Cosines [y * 8 + v];
					coefficients [v * 8 + u] = (int)Math.Round (sum * (v == 0 ? Math.Sqrt (0.125) : 0.5) / quant [v * 8 + u]);
				}
			var dc = coefficients [0] - previousDc;
			previousDc = coefficients [0];
			var size = BitSize (dc);
			writer.Write (dcCodes [size], dcLengths [size]);
			writer.Write (Amplitude (dc, size), size);
			var run = 0;
			for (var i = 1; i < 64; i++) {
				var value = coefficients [ZigZag [i]];
				if (value == 0) {
					run++;
					continue;
				}
				while (run > 15) {
					writer.Write (acCodes [0xf0], acLengths [0xf0]);
					run -= 16;
				}
				size = BitSize (value);
				writer.Write (acCodes [run << 4 | size], acLengths [run << 4 | size]);
				writer.Write (Amplitude (value, size), size);
				run = 0;
			}
			if (run > 0)
				writer.Write (acCodes [0], acLengths [0]);
		}

		static readonly double[] Cosines = BuildCosines ();

		static double[] BuildCosines ()
		{
			var cosines = new double[64];
			for (var x = 0; x < 8; x++)
				for (var u = 0; u < 8; u++)
					cosines [x * 8 + u] = Math.Cos ((2 * x + 1) * u * Math.PI / 16);
			return cosines;
		}

		static int BitSize (int value)
		{
			value = Math.Abs (value);
			var size = 0;
			while (value > 0) {
				size++;
				value >>= 1;
			}
			return size;
		}

		static int Amplitude (int value, int size)
		{
			return value >= 0 ? value : value + (1 << size) - 1;
		}

		#endregion
	}
}
