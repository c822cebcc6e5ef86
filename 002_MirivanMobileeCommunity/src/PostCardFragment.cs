/*
 * Takes a photo with an in-app camera preview and lets the user page through overlay images laid
 * over it. It then composes the photo, the chosen overlay and the date/place label into a JPEG and
 * shares it. The view model's UserHasPhoto drives the screen: when false, the live preview and a
 * camera button show; when true, the preview is frozen and the button shares. Bindings made on
 * resume live in a CompositeDisposable that is disposed on pause, and the camera is released there
 * too. The view model must be set through NewInstance before OnCreate.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Content;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Widget;
using System.Reactive;
using ReactiveUI;
using Android.Support.V7.Widget;
using System.Reactive.Subjects;
using System.IO;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;
using Android.Support.V4.View;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Hardware;

namespace Mirivan.Mobile.eCommunity
{
	public class PostCardFragment : BaseFragment, CameraPreviewDelegate 
	{
		const int SWITCH_CAMERA_MENU_ID = 0;

		RelativeLayout _previewContainer;
		FrameLayout _takePhotoFrameLayout;
		ImageView _takePhotoImageView;
		/// <summary>
		/// Holds what OnResume subscribes and is null outside the resumed period.
		/// </summary>
		CompositeDisposable _resumed;
		CameraView _cameraView;
		TextView _overlaysTextView;
		TextView _dateTextView;
		ViewPager _overlaysPager;
		CVImagesAdapter _overlaysAdapter;
		IMenuItem _switchCameraMenu;

		public static PostCardFragment NewInstance(PostCardViewModel viewmodel)
		{
			return new PostCardFragment()
			{
				ViewModel = viewmodel
			};
		}
		public PostCardViewModel ViewModel { get; private set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			this.HasOptionsMenu = true;

			// The adapter is created in OnCreate so that OnCreateView can assign it to the pager.
			_overlaysAdapter = new CVImagesAdapter(this.Activity, ViewModel.Overlays,null);

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = inflater.Inflate(Resource.Layout.fragment_carte_postale, container, false);

			_previewContainer = root.FindViewById<RelativeLayout>(Resource.Id.preview_container);
			_takePhotoFrameLayout = root.FindViewById<FrameLayout>(Resource.Id.take_photo_frame_layout);
			_takePhotoImageView = root.FindViewById<ImageView>(Resource.Id.take_photo_imageview);
			_overlaysTextView = root.FindViewById<TextView>(Resource.Id.overlays_textview);
			_dateTextView = root.FindViewById<TextView>(Resource.Id.date_textview);
			_overlaysPager = root.FindViewById<ViewPager>(Resource.Id.overlays_pager);

			// The fragment passes itself as the CameraPreviewDelegate, so the camera view calls
			// OnPictureTaken and OnBestSizeChanged back here.
			_cameraView = new CameraView(this.Activity, this, false);


			_overlaysPager.Adapter = _overlaysAdapter;
			_overlaysPager.PageSelected += _overlaysPager_PageSelected;

			// Keeps up to five overlay pages on each side of the current one alive, so paging does
			// not rebuild them.
			_overlaysPager.OffscreenPageLimit = 5;

			_overlaysTextView.SetTextColor(Color.Black);

			_takePhotoFrameLayout.Click += _takePhotoFrameLayout_Click;


			// The label is set through the UI thread dispatcher so that a change raised off the UI
			// thread can still update the view.
			this.RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.OverlaysPagingLabelText)
					 .Subscribe(text => {

						 CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
							 _overlaysTextView.Text = text;

						 });

					 }));

			_dateTextView.Text = ViewModel.DateAndPlaceText;

			return root;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);

			_switchCameraMenu = menu.Add(0, SWITCH_CAMERA_MENU_ID, 0, ViewModel.ToggleCameraButtonTitle);
			_switchCameraMenu.SetIcon(Resource.Drawable.ic_action_switch_camera);
			_switchCameraMenu.SetShowAsAction(ShowAsAction.Always);
		}


		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case SWITCH_CAMERA_MENU_ID:
					_cameraView.SwitchCameraFacing();
					break;
				// Before a photo exists, the up button closes the screen; afterwards it runs the
				// cancel-or-retake command instead.
				case Android.Resource.Id.Home:

					if (!ViewModel.UserHasPhoto)
					{
						base.Activity.Finish();
					}
					else {
						ViewModel.CancelOrRetakePhoto.Execute(null);
					}

					
					break;
				default:
					break;

			}
			// Returns true for every item, including unknown ones, so the base handling never
			// runs.
			return true;
		}

		public override void OnResume()
		{
			base.OnResume();
			// What is subscribed here lasts until the next pause.
			_resumed = new CompositeDisposable();

			// Runs the cancel-or-retake command on each resume, before the UserHasPhoto
			// subscription below starts reacting to state.
			ViewModel.CancelOrRetakePhoto.Execute(null);

			CVProgressDialog.ShowProgressDialogWithProgressStatus(
				ViewModel.LikeFactoryUploadStatus,
				this.Activity,
				ViewModel.WhenAnyValue(vm => vm.ShowLikeUpload)
			).ForEach(d => _resumed.Add(d));

			_resumed.Add(ViewModel.WhenAnyValue(vm => vm.UserHasPhoto)
					 .Subscribe(userHasPhoto => {
						 // Skipped when the view has not been created yet.
						 if (_previewContainer != null)
						 {
							 CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {
								 if (!userHasPhoto)
								 {
									 DisplayCameraPreview();
									 (Activity as BaseActivity).SupportActionBar.SetHomeAsUpIndicator(null);
									 _takePhotoImageView.SetImageResource(Resource.Drawable.ic_action_camera);
								 }
								 else
								 {
									 FreezeCameraPreview();
									 (Activity as BaseActivity).SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_action_content_clear);
									 _takePhotoImageView.SetImageResource(Resource.Drawable.ic_action_share);
								 }

								 // The switch-camera item exists only after OnCreateOptionsMenu,
								 // and it is hidden while a photo is shown.
								 if (_switchCameraMenu != null)
								 {
									 _switchCameraMenu.SetVisible(!userHasPhoto);
								 }
							 });
						 }
					 }));
		}

		public override void OnPause()
		{
			base.OnPause();
			if (_resumed != null) {
				_resumed.Dispose();
				_resumed = null;
			}

			// The camera is released on every pause; DisplayCameraPreview prepares it again when
			// the no-photo state is shown after a resume.
			_cameraView.ReleaseCamera();
		}

		#region CameraPreviewDelegate

		public void OnPictureTaken(CameraFacing facing)
		{
			// Forwards the capture to the view model; the UserHasPhoto subscription in OnResume
			// reacts to any resulting state change.
			ViewModel.TakePhoto.Execute(null);

		}

		public void OnPictureSaved(string imagePath, CameraFacing facing)
		{
		}

		public void OnBestSizeChanged(int width, int height)
		{
			// The preview, pager and date label share one set of layout params, so the overlay and
			// text sit exactly over the preview. SharePhoto relies on this when it draws the date
			// label onto a bitmap the size of the camera view.
			var p = new RelativeLayout.LayoutParams(width, height);
			_previewContainer.LayoutParameters = p;
			_overlaysPager.LayoutParameters = p;
			_dateTextView.LayoutParameters = p;
		}

		#endregion

		void DisplayCameraPreview()
		{
			// Clearing first keeps the camera view from being added twice, because a view can have
			// only one parent.
			_previewContainer.RemoveAllViews();
			_previewContainer.AddView(_cameraView);
			_cameraView.PrepareCamera();
		}

		void FreezeCameraPreview()
		{
			_cameraView.FreezePreview();
		}

		void SharePhoto()
		{
			var bitmap = Bitmap.CreateBitmap(_cameraView.Width, _cameraView.Height, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(bitmap);
			_cameraView.GetBitmap(bitmap);
			var overlayDrawable = ViewModel.ChosenOverlay.ToDrawable(false);

			// Scales the overlay to cover the whole canvas, centred, so any overflow is cut off.
			// Example: a 1000x500 canvas (ratio 2.0) with a square overlay (ratio 1.0) takes the
			// else branch, giving width 1000 and height 1000. The top margin is (500-1000)/2 =
			// -250 and the bottom is 750.
			var overlayRatio = (double)canvas.Width / (double)canvas.Height;
			var drawableRatio = (double)overlayDrawable.IntrinsicWidth / (double)overlayDrawable.IntrinsicHeight;

			int overlayWidth;
			int overlayHeight;

			if (overlayRatio < drawableRatio)
			{
				overlayHeight = canvas.Height;
				overlayWidth = (int)((drawableRatio) * ((double)canvas.Height));
			}
			else
			{
				overlayWidth = canvas.Width;
				overlayHeight = (int)(((double)canvas.Width) / drawableRatio);
			}

			var overlayMarginLeft = (canvas.Width - overlayWidth) / 2;
			int overlayRight = overlayMarginLeft + overlayWidth;
			var overlayMarginTop = (canvas.Height - overlayHeight) / 2;
			var overlayBottom = overlayMarginTop + overlayHeight;

			overlayDrawable.SetBounds(overlayMarginLeft, overlayMarginTop, overlayRight, overlayBottom);
			overlayDrawable.Draw(canvas);

			_dateTextView.Draw(canvas);

			var path = Path.Combine(MobileDirectory.AppTemporaryDirectory, "photo.jpg");

			// FileMode.OpenOrCreate does not truncate, so the old file is deleted first. Otherwise
			// a shorter new JPEG would leave stale trailing bytes.
			if (File.Exists(path))
			{
				File.Delete(path);
			}

			var stream = new FileStream(path, FileMode.OpenOrCreate);

			// The JPEG is written at quality 80 out of 100.
			bitmap.Compress(Bitmap.CompressFormat.Jpeg, 80, stream);


			stream.Dispose();

			// Facebook sharing goes through the view model command. Otherwise a system chooser
			// lists the apps that accept an image/jpeg send intent.
			if (ViewModel.ShareToFacebook)
			{
				ViewModel.ShareCommand.Execute(CVImage.FromCache(path));
			}
			else {
				var intent = new Intent();
				intent.SetAction(Intent.ActionSend);
				intent.PutExtra(Intent.ExtraSubject, ViewModel.ShareSubjectText);
				intent.PutExtra(Intent.ExtraText, ViewModel.ShareText);
				intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(new Java.IO.File(path)));
				intent.SetType("image/jpeg");
				this.Activity.StartActivity(Intent.CreateChooser(intent, ""));
			}
		}
			

		void _takePhotoFrameLayout_Click(object sender, EventArgs e)
		{
			if (!ViewModel.UserHasPhoto)
			{
				_cameraView.TakePhoto();
			}
			else {
				this.SharePhoto();
			}
		}

		void _overlaysPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
		{
			// The page position is used as the overlay index into the same list the pager adapter
			// shows.
			ViewModel.ChooseOverlayAtIndex.Execute(e.Position);
		}
	}
}
