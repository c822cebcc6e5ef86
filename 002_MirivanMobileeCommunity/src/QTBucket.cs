using System.Collections.Generic;
using System.Linq;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Quadtree node over points of interest. A bucket keeps its points until it holds more than
	/// BucketLimit of them (and more than one), then hands them to four children splitting its
	/// bounds. Count, Points and the mean position cover the whole subtree.
	/// </summary>
	public class QTBucket
	{
		// Points sharing one position would split forever; below this depth they stay together.
		const int MaxDepth = 24;

		readonly QTBounds _bounds;
		readonly int _depth;
		readonly List<Geolocalizable> _points = new List<Geolocalizable> ();
		QTBucket[] _children;
		double _latitudeSum;
		double _longitudeSum;

		public QTBucket (int bucketLimit, QTBounds bounds) : this (bucketLimit, bounds, 0)
		{
		}

		QTBucket (int bucketLimit, QTBounds bounds, int depth)
		{
			BucketLimit = bucketLimit;
			_bounds = bounds;
			_depth = depth;
		}

		public int BucketLimit { get; private set; }

		public int Count { get; private set; }

		public double Latitude { get { return Count == 0 ? (_bounds.North + _bounds.South) / 2 : _latitudeSum / Count; } }

		public double Longitude { get { return Count == 0 ? (_bounds.East + _bounds.West) / 2 : _longitudeSum / Count; } }

		public IEnumerable<Geolocalizable> Points {
			get { return _children == null ? _points : _children.SelectMany (c => c.Points); }
		}

		public void AddPOI (Geolocalizable poi)
		{
			Count++;
			_latitudeSum += poi.Coordinate.Latitude;
			_longitudeSum += poi.Coordinate.Longitude;

			if (_children != null) {
				ChildFor (poi).AddPOI (poi);
				return;
			}

			_points.Add (poi);
			if (_points.Count > BucketLimit && _points.Count > 1 && _depth < MaxDepth)
				Split ();
		}

		public void Clear ()
		{
			_points.Clear ();
			_children = null;
			Count = 0;
			_latitudeSum = 0;
			_longitudeSum = 0;
		}

		/// <summary>
		/// The deepest non-empty buckets of this tree that meet the window.
		/// </summary>
		public List<QTBucket> BucketsForWindow (QTBounds window)
		{
			var buckets = new List<QTBucket> ();
			CollectBuckets (window, buckets);
			return buckets;
		}

		void CollectBuckets (QTBounds window, List<QTBucket> buckets)
		{
			if (Count == 0 || !_bounds.Intersects (window))
				return;

			if (_children == null) {
				buckets.Add (this);
			} else {
				foreach (var child in _children)
					child.CollectBuckets (window, buckets);
			}
		}

		void Split ()
		{
			var midLatitude = (_bounds.North + _bounds.South) / 2;
			var midLongitude = (_bounds.East + _bounds.West) / 2;
			_children = new [] {
				new QTBucket (BucketLimit, new QTBounds (_bounds.North, midLongitude, midLatitude, _bounds.West), _depth + 1),
				new QTBucket (BucketLimit, new QTBounds (_bounds.North, _bounds.East, midLatitude, midLongitude), _depth + 1),
				new QTBucket (BucketLimit, new QTBounds (midLatitude, midLongitude, _bounds.South, _bounds.West), _depth + 1),
				new QTBucket (BucketLimit, new QTBounds (midLatitude, _bounds.East, _bounds.South, midLongitude), _depth + 1)
			};

			foreach (var point in _points)
				ChildFor (point).AddPOI (point);
			_points.Clear ();
		}

		QTBucket ChildFor (Geolocalizable poi)
		{
			var north = poi.Coordinate.Latitude >= (_bounds.North + _bounds.South) / 2;
			var east = poi.Coordinate.Longitude >= (_bounds.East + _bounds.West) / 2;
			return _children [(north ? 0 : 2) + (east ? 1 : 0)];
		}
	}
}
