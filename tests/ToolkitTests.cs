/*
 * Unit tests for the toolkit: the URL cache, stored preferences, location distances, colour
 * parsing, zipping, distance and size formatting and KML line parsing. xUnit makes a new class
 * instance for each test, so the constructor resets shared static state (culture, shared context,
 * i18n) before every test. Files go into fresh temporary directories.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Android.Content;
using Android.Graphics;
using i18nNet;
using Mirivan.Mobile.Toolkit;
using Xunit;
using Assert = Xunit.Assert;

public class ToolkitTests
{
	public ToolkitTests ()
	{
		// Invariant culture keeps a decimal point in expected text such as "1.5 km" whatever the
		// machine's culture.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The shared context is created only when none is set yet, so it carries over between
		// tests.
		AndroidContext.SharedContext = AndroidContext.SharedContext ?? new Context ();
		i18n.Context = new Context ();
		i18n.WorkingDirectory = null;
	}

	[Fact]
	public void CacheKeepsOneStableFilePerUrlUnderItsPathAndServesIt ()
	{
		var cache = new CVCache (new Context (), 1000);
		var url = "http://nowhere.invalid/img/a.png?v=1";
		var path = cache.CachePathForUrl (url);

		// A second cache instance derives the same path, so the path depends only on the URL. The
		// query is part of it, since v=1 and v=2 give different files, and the .png extension is
		// kept.
		Assert.Equal (path, new CVCache (new Context (), 1000).CachePathForUrl (url));
		Assert.Equal (cache.CachePath, Path.GetDirectoryName (path));
		Assert.EndsWith (".png", path);
		Assert.NotEqual (path, cache.CachePathForUrl ("http://nowhere.invalid/img/b.png?v=1"));
		Assert.NotEqual (path, cache.CachePathForUrl ("http://nowhere.invalid/img/a.png?v=2"));

		// The .invalid host cannot resolve, so the bytes returned must come from the file written
		// at the derived path.
		File.WriteAllBytes (path, new byte[] { 1, 2, 3 });
		var result = cache.ResourceForUrlAsync (url).Wait ();
		Assert.Equal (new byte[] { 1, 2, 3 }, result.CachedData);
		Assert.Equal (path, result.CachePath);
	}

	[Fact]
	public void PreferencesSurviveARestartOfTheApp ()
	{
		// The current host is saved and then restored in finally, so later tests see it unchanged.
		var previous = ContextHost.Current;
		var root = Directory.CreateTempSubdirectory ().FullName;
		try {
			ContextHost.Current = new ContextHost (root);
			var preferences = new CVUserPreferences { Context = new Context () };
			preferences.SetValueForKey ("text", "hello");
			preferences.SetValueForKey ("count", 3);
			preferences.SetValueForKey ("ticks", 5000000000L);
			preferences.SetValueForKey ("seen", true);

			// A new host on the same root, with new preferences, stands for a restart. Values must
			// come back with their types, including a long above int range (5000000000 >
			// 2147483647), and a missing key yields the given default.
			ContextHost.Current = new ContextHost (root);
			var restarted = new CVUserPreferences { Context = new Context () };
			Assert.Equal ("hello", restarted.GetStringForKey ("text"));
			Assert.Equal (3, restarted.GetIntForKey ("count"));
			Assert.Equal (5000000000L, restarted.GetLongForKey ("ticks", -1));
			Assert.True (restarted.GetBoolForKey ("seen", false));
			Assert.Equal (-1, restarted.GetIntForKey ("missing", -1));
		} finally {
			ContextHost.Current = previous;
		}
	}

	[Fact]
	public void LocationsMeasureGreatCircleDistancesAndRejectInvalidCoordinates ()
	{
		var paris = new CVLocation (48.8566, 2.3522);
		var london = new CVLocation (51.5074, -0.1278);

		// Paris to London is about 343.5 km along a great circle, and a point's distance to itself
		// is 0.
		Assert.InRange (paris.DistanceFromLocation (london), 343000, 344000);
		Assert.Equal (0, paris.DistanceFromLocation (paris));
		Assert.True (paris.IsValid);
		// A latitude beyond ±90 or a longitude beyond ±180 is invalid. DistanceFromLocation
		// returns -1 for an invalid target, while the coordinate helper throws instead.
		Assert.False (new CVLocation (90.5, 0).IsValid);
		Assert.False (new CVLocation (0, -180.5).IsValid);
		Assert.Equal (-1, paris.DistanceFromLocation (new CVLocation (91, 0)));
		Assert.Throws<CVInvalidLocationCoordinate2DException> (() => CVLocationCoordinate2D.DistanceBetweenCoordinates (paris.Coordinate, new CVLocationCoordinate2D (91, 0)));
	}

	/// <summary>
	/// Most rows read the same orange (red 255, green 128, blue 0) in a different byte order. Alpha
	/// is 0x40 = 64 where the format carries it and 255 otherwise; Kml orders bytes as alpha, blue,
	/// green, red.
	/// </summary>
	[Theory]
	[InlineData ("#FF8000", CVColorFormat.RRGGBB, "255;128;0;255")]
	[InlineData ("#FF800040", CVColorFormat.RRGGBBAA, "255;128;0;64")]
	[InlineData ("#40FF8000", CVColorFormat.AARRGGBB, "255;128;0;64")]
	[InlineData ("#0080FF", CVColorFormat.BBGGRR, "255;128;0;255")]
	[InlineData ("#0080FF40", CVColorFormat.BBGGRRAA, "255;128;0;64")]
	[InlineData ("#400080FF", CVColorFormat.Kml, "255;128;0;64")]
	[InlineData ("#FF000000", CVColorFormat.ARGBHex, "0;0;0;255")]
	public void ColorsReadEachHexFormatAndRoundTripTheirText (string hex, CVColorFormat format, string text)
	{
		var color = CVColor.ColorFromHex (hex, format);

		// The r;g;b;a text must parse back to an equal colour, and the CSS form only swaps the
		// separators, e.g. rgba(255,128,0,64).
		Assert.Equal (text, color.ToString ());
		Assert.Equal (color, CVColor.ColorFromString (text));
		Assert.Equal ("rgba(" + text.Replace (';', ',') + ")", color.ToCSSColor ());
	}

	[Fact]
	public void ZipAndUnzipGiveBackTheFiles ()
	{
		var dir = Directory.CreateTempSubdirectory ().FullName;
		var text = Path.Combine (dir, "a.txt");
		var data = Path.Combine (dir, "b.bin");
		File.WriteAllText (text, "hello");
		// The byte cast wraps 256 to 0, so the 5000 bytes cycle through every byte value.
		File.WriteAllBytes (data, Enumerable.Range (0, 5000).Select (i => (byte)i).ToArray ());

		// The same archive is extracted twice: synchronously into a folder created first, and
		// asynchronously into a folder the test does not create. The last async progress value
		// must report finished at 1.
		var zip = CVZipHelper.MakeZip (text, data);
		CVZipHelper.Unzip (zip, Directory.CreateDirectory (Path.Combine (dir, "out")).FullName);
		var last = CVZipHelper.UnzipAsync (zip, Path.Combine (dir, "out2")).Wait ();

		foreach (var outDir in new[] { "out", "out2" }) {
			Assert.Equal ("hello", File.ReadAllText (Path.Combine (dir, outDir, "a.txt")));
			Assert.Equal (File.ReadAllBytes (data), File.ReadAllBytes (Path.Combine (dir, outDir, "b.bin")));
		}
		Assert.True (last.IsFinish);
		Assert.Equal (1f, last.Progress);
		// A broken zip ends in an error, not in a finished unzip.
		var broken = Path.Combine (dir, "broken.zip");
		var bytes = File.ReadAllBytes (zip);
		// Keeping only the first half of the bytes gives a truncated archive.
		File.WriteAllBytes (broken, bytes.Take (bytes.Length / 2).ToArray ());
		Assert.ThrowsAny<System.Exception> (() => CVZipHelper.UnzipAsync (broken, Path.Combine (dir, "out3")).Wait ());
	}

	[Fact]
	public void DistancesAndSizesAreWrittenInTheirUnits ()
	{
		// Metric output gives metres below 1000 and kilometres with one decimal above.
		var metric = new CVDistanceFormatter ();
		Assert.Equal ("999 m", metric.StringFromDistance (999));
		Assert.Equal ("1.5 km", metric.StringFromDistance (1500));
		Assert.Equal ("at_x_distance_preposition 12 m", CVDistanceFormatter.DefaultMetricWithPrepositionFormatter.StringFromDistance (12));

		var imperial = new CVDistanceFormatter (CVDistanceUnitSystem.Imperial);
		// For example, 50 m ≈ 164.0 ft, 100 m ≈ 109.36 yd, 1700 m ≈ 1.056 mi shown as singular
		// "1.1 mile", and 5000 m ≈ 3.107 mi.
		Assert.Equal ("164 ft", imperial.StringFromDistance (50));
		Assert.Equal ("109.4 yds", imperial.StringFromDistance (100));
		Assert.Equal ("1.1 mile", imperial.StringFromDistance (1700));
		Assert.Equal ("3.1 miles", imperial.StringFromDistance (5000));

		// Sizes use decimal units (1500 B gives 1.5 KB, 2500000 B gives 2.5 MB), and both the long
		// and ulong overloads are used.
		Assert.Equal ("0 B", CVSizeFormatter.StringFromSize (0L));
		Assert.Equal ("999 B", CVSizeFormatter.StringFromSize (999L));
		Assert.Equal ("1.5 KB", CVSizeFormatter.StringFromSize (1500L));
		Assert.Equal ("2.5 MB", CVSizeFormatter.StringFromSize (2500000UL));
	}

	[Fact]
	public void KmlLineStringsBecomeMapLinesWithTheirResolvedStyle ()
	{
		var path = Path.Combine (Directory.CreateTempSubdirectory ().FullName, "route.kml");
		// The document holds two line placemarks and one point. KML colours are aabbggrr, so
		// ff0000ff is opaque red and ffff0000 opaque blue.
		File.WriteAllText (path, @"<?xml version=""1.0"" encoding=""UTF-8""?>
<kml xmlns=""http://www.opengis.net/kml/2.2""><Document>
  <Style id=""red""><LineStyle><color>ff0000ff</color><width>2</width></LineStyle></Style>
  <Style id=""blue""><LineStyle><color>ffff0000</color></LineStyle></Style>
  <StyleMap id=""route""><Pair><key>normal</key><styleUrl>#red</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#blue</styleUrl></Pair></StyleMap>
  <Folder>
    <Placemark><name>Route</name><styleUrl>#route</styleUrl>
      <LineString><coordinates>2.35,48.85,0 2.36,48.86,0
        2.37,48.87,0</coordinates></LineString></Placemark>
    <Placemark><name>Start</name><Point><coordinates>2.35,48.85,0</coordinates></Point></Placemark>
    <Placemark><styleUrl>#blue</styleUrl><Style><LineStyle><width>1</width></LineStyle></Style>
      <LineString><coordinates>1,45 1.5,45.5</coordinates></LineString></Placemark>
  </Folder>
</Document></kml>");

		var lines = CVGMKml.FromFile (path).Overlays;

		// Only LineString placemarks become overlays, so the Start point is not among them.
		Assert.Equal (2, lines.Length);
		// KML coordinates are longitude,latitude,altitude, so latitude is the second value, and
		// the newline inside the list separates points like a space.
		Assert.Equal (new[] { 48.85, 48.86, 48.87 }, lines [0].Points.Select (p => p.Latitude));
		Assert.Equal (new[] { 2.35, 2.36, 2.37 }, lines [0].Points.Select (p => p.Longitude));
		// The first line resolves its style map through the normal pair to red. The second keeps
		// blue from its styleUrl and takes width 1 from its inline style. In both cases the width
		// comes out three times the KML value (2 gives 6, 1 gives 3).
		Assert.Equal ((int)Color.Argb (255, 255, 0, 0), lines [0].Color);
		Assert.Equal (6f, lines [0].Width);
		Assert.Equal ((int)Color.Argb (255, 0, 0, 255), lines [1].Color);
		Assert.Equal (3f, lines [1].Width);
	}
}
