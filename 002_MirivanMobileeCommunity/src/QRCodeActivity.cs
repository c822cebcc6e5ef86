using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace Mirivan.Mobile.eCommunity
{
	using Camera = Android.Hardware.Camera;

	/// <summary>
	/// The QR code scanner the router opens with a scan service: the camera previews into the
	/// screen, each preview frame (NV21, its first plane the luminance) is decoded with ZXing, and
	/// the screen closes on the first code read, which then goes to the scan service as a QR code scan.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class QRCodeActivity : BaseActivity, TextureView.ISurfaceTextureListener, Camera.IPreviewCallback
	{
		readonly QRCodeReader _reader = new QRCodeReader ();
		IScanService _scanService;
		TextureView _preview;
		Camera _camera;

		protected override void OnCreate (Bundle bundle)
		{
			_scanService = Intent.GetExtra<IScanService> ("scan_service") ?? DI.GetService<IScanService> ();
			base.OnCreate (bundle);
			if (ShouldReturnAfterBaseCreate ())
				return;

			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			_preview = new TextureView (this);
			_preview.SurfaceTextureListener = this;
			SetContentView (_preview);
		}

		protected override string GetActionBarTitle ()
		{
			return "flash_qrcode".Translate ();
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			if (_preview != null && _preview.IsAvailable)
				StartCamera (_preview.SurfaceTexture);
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			StopCamera ();
		}

		void StartCamera (SurfaceTexture surface)
		{
			if (_camera != null)
				return;
			try {
				_camera = Camera.Open ();
				_camera.SetPreviewTexture (surface);
				_camera.SetPreviewCallback (this);
				_camera.StartPreview ();
			} catch (Exception e) {
				CVLog.Warning ("[QRCODE] The camera cannot preview: " + e.Message);
				StopCamera ();
			}
		}

		void StopCamera ()
		{
			if (_camera != null) {
				_camera.SetPreviewCallback (null);
				_camera.StopPreview ();
				_camera.Release ();
				_camera = null;
			}
		}

		public void OnPreviewFrame (byte[] data, Camera camera)
		{
			var size = camera.GetParameters ().PreviewSize;
			var luminance = new PlanarYUVLuminanceSource (data, size.Width, size.Height, 0, 0, size.Width, size.Height, false);
			var result = _reader.decode (new BinaryBitmap (new HybridBinarizer (luminance)));
			// Frames without a readable code are skipped; the preview goes on.
			if (result == null || _camera == null)
				return;
			StopCamera ();
			Finish ();
			// Handed on once the screen has closed, so the dialogs and screens the scan brings come over the one below.
			new Handler (Looper.MainLooper).Post (() => {
				if (_scanService != null)
					_scanService.ScanUrl (result.Text, TechnologyType.QRCode);
				else
					CVLog.Warning ("[QRCODE] No scan service for " + result.Text);
			});
		}

		public void OnSurfaceTextureAvailable (SurfaceTexture surface, int width, int height)
		{
			StartCamera (surface);
		}

		public bool OnSurfaceTextureDestroyed (SurfaceTexture surface)
		{
			StopCamera ();
			return true;
		}

		public void OnSurfaceTextureSizeChanged (SurfaceTexture surface, int width, int height)
		{
		}

		public void OnSurfaceTextureUpdated (SurfaceTexture surface)
		{
		}
	}
}
