/*
 * Builds Google Maps marker options for a cluster bucket of points or for a single item. A bucket
 * marker shows its count in a NumberedPinDrawable that grows with the count; its title is the
 * translated singular or plural word and its snippet lists the points' titles. An item marker uses
 * its geolocation pin image, scaled to a fixed dip width, or else a numbered pin showing 1. Both
 * methods are virtual, so subclasses can override them.
 */
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Mirivan.Mobile.Toolkit;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public class DefaultMarkerOptionsGenerator : IMarkerOptionsGenerator
	{
		public virtual MarkerOptions MarkerOptionsForQTBucket (Context context, QTBucket bucket)
		{
			var options = new MarkerOptions ();
			options.SetPosition (new LatLng (bucket.Latitude, bucket.Longitude));
			// This default icon is replaced further down by the numbered bitmap.
			options.InvokeIcon (BitmapDescriptorFactory.DefaultMarker());
			options.SetTitle("poi".Translate().Pluralize((uint)bucket.Count, "pois".Translate()));
			// Every point in the bucket is cast to ProximityElement<ItemViewModel>, and the
			// snippet joins their titles with commas.
			options.SetSnippet(string.Join(", ", bucket.Points.Select(p => (p as ProximityElement<ItemViewModel>).Element.Title)));


			int size = 0;
			// Pin size in dip by count: under 10 gives 26, under 24 gives 30, under 48 gives 36,
			// and 48 or more gives 48; for example, 30 points give 36.
			if (bucket.Count < 10)
			{
				size = 26;
			}else if(bucket.Count < 24)
			{
				size = 30;
			}else if(bucket.Count < 48)
			{
				size = 36;
			}else if(bucket.Count < 88)
			{
				size = 48;
			}else if(bucket.Count < 255)
			{
				size = 48;
			}else
			{
				size = 48;
			}
			var fillColor = AResource.Color.MarkerDefaultFillColor.ToAndroidColor ();
			var strokeColor = AResource.Color.MarkerDefaultStrokeColor.ToAndroidColor ();
			var textColor = AResource.Color.MarkerDefaultTextColor.ToAndroidColor ();
			// NumberedPinDrawable.ToBitmap converts the dip size to pixels for the screen density
			// before drawing.
			var bitmap = new NumberedPinDrawable (bucket.Count, fillColor, strokeColor, textColor, context.Resources).ToBitmap (size, size);
			options.InvokeIcon(BitmapDescriptorFactory.FromBitmap (bitmap));

			return options;
		}

		public virtual MarkerOptions MarkerOptionsForItem (Context context, Mirivan.Mobile.eCommunity.Item item)
		{
			var options = new MarkerOptions ();
			options.SetPosition (new LatLng (item.Latitude, item.Longitude));
			options.InvokeIcon (BitmapDescriptorFactory.DefaultMarker ());
			options.SetTitle (item.Title);

			if (item.HasGeolocationPin ()) {
				var path = item.GeolocationPinFilePath;
				// Decoding fills OutWidth and OutHeight in these options, and the scaling below
				// uses them.
				var opts = new global::Android.Graphics.BitmapFactory.Options ();
				var source = global::Android.Graphics.BitmapFactory.DecodeFile (path, opts);
				// 42 dip on tablets, 36 otherwise. The height keeps the file's aspect ratio; for
				// example, a 100x150 px file at 36 dip on a 2x screen becomes 72x108 px.
				var width = Device.IsPad () ? 42 : 36;
				var outWidth = global::Android.Util.TypedValue.ApplyDimension (global::Android.Util.ComplexUnitType.Dip, width, context.Resources.DisplayMetrics);
				var outHeight = opts.OutHeight * outWidth / opts.OutWidth;
				source = global::Android.Graphics.Bitmap.CreateScaledBitmap (source, (int)outWidth, (int)outHeight, false);
				options.InvokeIcon(BitmapDescriptorFactory.FromBitmap (source));
			} else {
				int size = 26;
				var fillColor = AResource.Color.MarkerDefaultFillColor.ToAndroidColor ();
				var strokeColor = AResource.Color.MarkerDefaultStrokeColor.ToAndroidColor ();
				var textColor = AResource.Color.MarkerDefaultTextColor.ToAndroidColor ();
				var bitmap = new NumberedPinDrawable (1, fillColor, strokeColor, textColor, context.Resources).ToBitmap (size, size);
				options.InvokeIcon(BitmapDescriptorFactory.FromBitmap (bitmap));
			}

			return options;
		}
	}
}
