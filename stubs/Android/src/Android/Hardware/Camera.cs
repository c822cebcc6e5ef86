// Stand-in for Android.Hardware.Camera (Android host): the device's cameras (0 back, 1 front), one client at a
// time. TakePicture returns a black JPEG frame of the picture size; DeliverPreviewFrame is one NV21 preview
// frame (Y plane then VU) of the preview size that the device hands to the camera that is previewing
// (Previewing); both callbacks run on the main thread (at once when there is none).
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;

namespace Android.Hardware
{
	public class Camera : Java.Lang.Object
	{
		public interface IPictureCallback
		{
			void OnPictureTaken (byte[] data, Camera camera);
		}

		public interface IPreviewCallback
		{
			void OnPreviewFrame (byte[] data, Camera camera);
		}

		public interface IShutterCallback
		{
			void OnShutter ();
		}

		public class Size : Java.Lang.Object
		{
			public Size (int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; private set; }
			public int Height { get; private set; }
		}

		public class Parameters : Java.Lang.Object
		{
			internal Parameters Copy ()
			{
				return (Parameters)MemberwiseClone ();
			}

			public Size PictureSize { get; internal set; }
			public Size PreviewSize { get; internal set; }
			public int Rotation { get; private set; }

			public IList<Size> SupportedPreviewSizes {
				get { return new[] { new Size (1920, 1080), new Size (1280, 720), new Size (640, 480) }; }
			}

			public void SetPreviewSize (int width, int height)
			{
				PreviewSize = new Size (width, height);
			}

			public void SetRotation (int rotation)
			{
				Rotation = rotation;
			}
		}

		static readonly Camera[] _open = new Camera[2];
		Parameters _parameters = new Parameters { PictureSize = new Size (1280, 960), PreviewSize = new Size (1280, 720) };
		IPreviewCallback _previewCallback;
		bool _released;

		Camera (int id)
		{
			Id = id;
		}

		public int Id { get; private set; }
		public int DisplayOrientation { get; private set; }
		public SurfaceTexture PreviewTexture { get; private set; }
		public bool IsPreviewing { get; private set; }

		// The open camera whose preview runs, if any.
		public static Camera Previewing {
			get {
				lock (_open)
					return Array.Find (_open, c => c != null && c.IsPreviewing);
			}
		}

		public static Camera Open ()
		{
			return Open (0);
		}

		// Like Android, a camera another client holds cannot be opened.
		public static Camera Open (int cameraId)
		{
			lock (_open) {
				if (cameraId < 0 || cameraId >= _open.Length)
					throw new ArgumentException ("Unknown camera ID " + cameraId);
				if (_open [cameraId] != null)
					throw new InvalidOperationException ("Fail to connect to camera service");
				return _open [cameraId] = new Camera (cameraId);
			}
		}

		void CheckOpen ()
		{
			if (_released)
				throw new InvalidOperationException ("Camera is being used after Camera.release() was called");
		}

		public Parameters GetParameters ()
		{
			CheckOpen ();
			return _parameters.Copy ();
		}

		public void SetParameters (Parameters @params)
		{
			CheckOpen ();
			_parameters = @params.Copy ();
		}

		public void SetDisplayOrientation (int degrees)
		{
			DisplayOrientation = degrees;
		}

		public void SetPreviewTexture (SurfaceTexture surfaceTexture)
		{
			CheckOpen ();
			PreviewTexture = surfaceTexture;
		}

		public void SetPreviewCallback (IPreviewCallback cb)
		{
			_previewCallback = cb;
		}

		public void StartPreview ()
		{
			CheckOpen ();
			IsPreviewing = true;
		}

		public void StopPreview ()
		{
			IsPreviewing = false;
		}

		// Like Android, taking a picture stops the preview.
		public void TakePicture (IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
		{
			CheckOpen ();
			if (!IsPreviewing)
				throw new InvalidOperationException ("takePicture failed");
			IsPreviewing = false;
			var size = _parameters.PictureSize;
			var data = ImageCodec.EncodeJpeg (new int[size.Width * size.Height], size.Width, size.Height, 90);
			Looper.PostToMain (() => {
				if (shutter != null)
					shutter.OnShutter ();
				if (jpeg != null)
					jpeg.OnPictureTaken (data, this);
			});
		}

		public void DeliverPreviewFrame (byte[] nv21)
		{
			Looper.PostToMain (() => {
				var callback = _previewCallback;
				if (IsPreviewing && callback != null)
					callback.OnPreviewFrame (nv21, this);
			});
		}

		// The app's process ended: the system frees the cameras it held.
		public static void ReleaseAll ()
		{
			lock (_open)
				foreach (var camera in _open)
					camera?.Release ();
		}

		public void Release ()
		{
			IsPreviewing = false;
			_released = true;
			lock (_open)
				if (_open [Id] == this)
					_open [Id] = null;
		}
	}
}
