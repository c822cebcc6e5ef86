/*
 * Checks the quadtree that groups geolocated points. With a limit of 2, every bucket returned
 * holds one or two points. A window query returns only the points inside the window. A limit of 10
 * keeps all five points in one bucket whose latitude is their mean. Clear leaves no bucket.
 */
using System.Linq;
using Mirivan.Mobile.eCommunity;
using Mirivan.Mobile.Toolkit;
using Xunit;
using Assert = Xunit.Assert;

/// <summary>The eCommunity framework's own model and logic.</summary>
public class ECommunityTests
{
	class Point : Geolocalizable
	{
		public CVLocationCoordinate2D Coordinate { get; set; }
	}

	[Fact]
	public void QuadtreeBucketsPointsByLimitAndWindow ()
	{
		// The arguments read as top latitude, right longitude, bottom latitude, left longitude, as
		// the check below bears out: no point under latitude 40 comes back for the Europe window.
		var world = new QTBounds (90, 180, -90, -180);
		var europe = new QTBounds (60, 20, 40, 1);
		var root = new QTBucket (2, world);
		foreach (var p in new [] { (45.0, 5.0), (45.1, 5.1), (45.2, 5.2), (-30.0, 150.0), (10.0, -60.0) })
			root.AddPOI (new Point { Coordinate = new CVLocationCoordinate2D (p.Item1, p.Item2) });

		Assert.Equal (5, root.Count);
		var all = root.BucketsForWindow (world);
		Assert.Equal (5, all.Sum (b => b.Count));
		Assert.All (all, b => Assert.InRange (b.Count, 1, 2));
		var near = root.BucketsForWindow (europe);
		Assert.Equal (3, near.Sum (b => b.Count));
		Assert.DoesNotContain (near.SelectMany (b => b.Points), p => p.Coordinate.Latitude < 40);
		Assert.InRange (near.Single (b => b.Count == 2).Latitude, 45.0, 45.2);

		var coarse = new QTBucket (10, world);
		foreach (var p in root.Points)
			coarse.AddPOI (p);
		var one = Assert.Single (coarse.BucketsForWindow (europe));
		Assert.Equal (5, one.Count);
		// (45 + 45.1 + 45.2 - 30 + 10) / 5 = 115.3 / 5 = 23.06, the mean latitude of all five
		// points, compared to 6 decimals.
		Assert.Equal ((45.0 + 45.1 + 45.2 - 30 + 10) / 5, one.Latitude, 6);

		root.Clear ();
		Assert.Empty (root.BucketsForWindow (world));
	}
}
