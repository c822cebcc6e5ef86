/*
 * Texture view that shows a live camera preview, switches between back and front cameras and
 * captures still pictures. When its surface becomes available it opens the camera for the current
 * facing, sizes the preview to the view and reports a fitted height to the listener. After a
 * capture it restarts the preview, notifies the listener and, if enabled, writes the JPEG bytes to
 * a temporary file. PrepareCamera closes and reopens the camera on every call. ReleaseCamera frees
 * it.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.Util;
using Android.Views;
using Mirivan.Mobile.Toolkit;
using System.Runtime;
using System.IO;

namespace Mirivan.Mobile.eCommunity
{
	using Math = Java.Lang.Math;
	using Camera = Android.Hardware.Camera;
	using Path = System.IO.Path;

	public class CameraView : TextureView, TextureView.ISurfaceTextureListener, Camera.IPictureCallback
	{
		private Camera _camera = null;
		private string _filePath;
		private CameraFacing _facing;
		private CameraPreviewDelegate _listener;
		private bool _savePicture;

		public CameraView(Context context, CameraPreviewDelegate listener, bool savePicture = false) : base(context)
		{
			_listener = listener;
			SurfaceTextureListener = this;
			_savePicture = savePicture;
		}

		public int BestHeight { get; set; }
		public int BestWidth { get; set; }

		public void SwitchCameraFacing()
		{
			if (_facing == CameraFacing.Back)
			{
				_facing = CameraFacing.Front;
			}
			else
			{
				_facing = CameraFacing.Back;
			}

			PrepareCamera();
		}

		public void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height)
		{
			PrepareCamera();

			if (_camera != null)
			{
				// The height is the view width times the picture's width/height ratio. For
				// example, a 1600x1200 picture size and a width of 720 give a ratio of 1.333 and a
				// bestHeight of 960.
				Camera.Size bestSize = _camera.GetParameters().PictureSize;
				double ratio = ((double)bestSize.Width) / ((double)bestSize.Height);
				int bestHeight = (int)(width * ratio);

				// The listener is told only when both the width and the height differ from the
				// stored values.
				if (BestWidth != width && BestHeight != bestHeight)
				{
					BestWidth = width;
					BestHeight = bestHeight;
					_listener.OnBestSizeChanged(BestWidth, BestHeight);
				}
				SetupCameraPreviewSize(_camera);
			}

		}

		public bool OnSurfaceTextureDestroyed(SurfaceTexture surface)
		{
			try
			{
				_camera.StopPreview();
			}
			catch (Exception ex)
			{ }
			return true;
		}

		public void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height)
		{
		}

		public void OnSurfaceTextureUpdated(SurfaceTexture surface)
		{
		}

		public void OnPictureTaken(Byte[] data, Camera camera)
		{
			// Taking a picture stops the preview, so it is restarted before the listener runs.
			_camera.StartPreview();
			_listener.OnPictureTaken(_facing);
			if (_savePicture)
			{
				// A new GUID file name in the app temp directory keeps earlier captures from being
				// overwritten.
				_filePath = Path.Combine(MobileDirectory.AppTemporaryDirectory, Guid.NewGuid().ToString());
				File.WriteAllBytes(_filePath, data);
				_listener.OnPictureSaved(_filePath, _facing);
			}
		}

		public void TakePhoto()
		{
			_camera.TakePicture(null, null, this);
		}

		public void ReleaseCamera()
		{
			if (_camera != null)
			{
				_camera.Release();
				_camera = null;
			}
		}

		public void PrepareCamera()
		{
			SwitchCameraWithRotation(_facing);
			SetupCameraPreviewSize(_camera);
		}

		public void FreezePreview()
		{
			if (_camera != null)
				_camera.StopPreview();
		}

		void SetupCameraPreviewSize(Camera camera)
		{
			try
			{
				_camera.StopPreview();
			}
			catch (Exception ex)
			{ }

			_camera = camera;

			try
			{
				// The preview is sized to the view's current Width and Height and drawn into this
				// view's own SurfaceTexture.
				_camera.UseBestPreviewSize(Width, Height);
				_camera.SetPreviewTexture(SurfaceTexture);
				_camera.StartPreview();
			}
			catch (Exception ex)
			{ Console.WriteLine(ex.Message); }
		}

		void SwitchCameraWithRotation(CameraFacing facing)
		{
			// Any open camera is released first, so each call leaves one open camera for the
			// chosen facing.
			ReleaseCamera();
			_camera = Camera.Open((int)facing);
			Camera.Parameters parameters = _camera.GetParameters();

			// Picture rotation is 90 for the back camera and 270 for the front. Display
			// orientation is 90 for both.
			if (facing == CameraFacing.Back)
				parameters.SetRotation(90);
			else
				parameters.SetRotation(270);

			_camera.SetParameters(parameters);
			_camera.SetDisplayOrientation(90);
		}
	}
}
