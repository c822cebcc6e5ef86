// Stand-in for the Android phone's sensors and the system's senders (DESIGN.md "Stand-ins"): the camera shows a QR
// code (its preview frame in NV21, dark 0 and light 255 in the Y plane, chroma 128) or takes a blank photo, the
// location provider reports a position (to the geolocators and the shown maps), the Bluetooth radio hears an iBeacon,
// the NFC reader reads a tag holding a URI, and GCM delivers a push message to the app's receiver.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Bluetooth;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.Nfc;
using Newtonsoft.Json.Linq;
using Xamarin.Media;
using ZXing;
using ZXing.QrCode;

namespace AndroidDevice
{
	public partial class Device
	{
		string Scan (string text)
		{
			var camera = Camera.Previewing ?? throw new DeviceException ("no camera is previewing");
			var size = camera.GetParameters ().PreviewSize;
			int width = size.Width, height = size.Height, side = Math.Min (width, height);
			var matrix = new QRCodeWriter ().encode (text, BarcodeFormat.QR_CODE, side, side);
			var frame = new byte[width * height * 3 / 2];
			for (var i = 0; i < frame.Length; i++)
				frame [i] = (byte)(i < width * height ? 255 : 128);
			int left = (width - matrix.Width) / 2, top = (height - matrix.Height) / 2;
			for (var y = 0; y < matrix.Height; y++)
				for (var x = 0; x < matrix.Width; x++)
					if (matrix [x, y])
						frame [(top + y) * width + left + x] = 0;
			camera.DeliverPreviewFrame (frame);
			return "";
		}

		// The photo asked for: a blank JPEG where the camera is to write it, or a picked one from the phone's pictures.
		string Photo ()
		{
			if (!MediaPicker.IsWaiting)
				throw new DeviceException ("nothing asks for a photo");
			var path = MediaPicker.PendingPhotoPath ?? Path.Combine (Root, "external", "files", "Pictures", "picked.jpg");
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			using (var file = File.Create (path))
				Bitmap.CreateBitmap (640, 480, Bitmap.Config.Argb8888).Compress (Bitmap.CompressFormat.Jpeg, 90, file);
			MediaPicker.DeliverPhoto (path);
			return "";
		}

		string Location (double latitude, double longitude)
		{
			Xamarin.Geolocation.Geolocator.ReportPosition (new Xamarin.Geolocation.Position {
				Latitude = latitude, Longitude = longitude, Accuracy = 5, Timestamp = DateTimeOffset.Now
			});
			var fix = new Android.Locations.Location ("fused") { Latitude = latitude, Longitude = longitude, Accuracy = 5 };
			OnMain (() => {
				foreach (var map in ShownMaps (Host.Top))
					map.Map.ReportMyLocation (fix);
			});
			return "";
		}

		// An iBeacon advertisement: flags, then Apple's manufacturer data with the UUID, major, minor and power.
		string Beacon (string uuid, int major, int minor)
		{
			var hex = uuid.Replace ("-", "");
			if (hex.Length != 32)
				throw new DeviceException ("a UUID has 32 hex digits: " + uuid);
			var record = new List<byte> { 0x02, 0x01, 0x06, 0x1a, 0xff, 0x4c, 0x00, 0x02, 0x15 };
			record.AddRange (Convert.FromHexString (hex));
			record.AddRange (new[] { (byte)(major >> 8), (byte)major, (byte)(minor >> 8), (byte)minor, (byte)0xc5 });
			BluetoothAdapter.DefaultAdapter.DeliverLeScan (new BluetoothDevice ("00:11:22:33:44:55"), -60, record.ToArray ());
			return "";
		}

		string Nfc (string text)
		{
			var record = NdefRecord.CreateMime ("text/plain", System.Text.Encoding.UTF8.GetBytes (text));
			NfcAdapter.DefaultAdapter.DeliverTag (new Tag (new NdefMessage (new[] { record })));
			return "";
		}

		// A GCM message: its JSON object's fields are the intent's string extras, sent to the app's receivers.
		string Push (string json)
		{
			var intent = new Intent ("com.google.android.c2dm.intent.RECEIVE");
			foreach (var field in JObject.Parse (json).Properties ())
				intent.PutExtra (field.Name, field.Value.Type == JTokenType.String ? (string)field.Value : field.Value.ToString (Newtonsoft.Json.Formatting.None));
			intent.AddCategory (Host.PackageName);
			Host.SendBroadcast (intent);
			return "";
		}
	}
}
