/*
 * Drives the post card screen: camera buttons, the photo and retake cycle, the overlay picker and
 * the Facebook like upload. The constructor runs the setup methods, each building ReactiveUI
 * commands whose subscriptions are registered for disposal, then fills in the date, place and
 * share texts. Sharing runs in two steps: ShareCommand asks for confirmation and, on OK, runs the
 * private upload command. That command's progress, errors and executing state feed a
 * ProgressViewModel. The upload's CancellationTokenSource is the shared state that decides whether
 * the progress button cancels or retries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;

using Mirivan.Mobile.Toolkit;

using ReactiveUI;

using Splat;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public class PostCardViewModel : AnalyticsViewModel
	{
		public enum CancelOrRetakePhotoState
		{
			Cancel,
			RetakePhoto
		}

		private string _cancelOrRetakeButtonTitle;
		/// <summary>
		/// Emits Cancel or RetakePhoto each time CancelOrRetakePhoto runs; views observe it through
		/// CancelOrRetakePhotoObs.
		/// </summary>
		private readonly ISubject<CancelOrRetakePhotoState> _cancelOrRetakePhotoSubject = new Subject<CancelOrRetakePhotoState>();

		private bool _userHasPhoto;

		private CVImage _chosenOverlay;
		private string _overlaysPagingLabelText;

		/// <summary>
		/// Non-null while an upload may still be cancelled. It is cleared by CancelIfNeeded, so
		/// after a failure it is null and the progress button retries instead of cancelling.
		/// </summary>
		private System.Threading.CancellationTokenSource _cts;
		/// <summary>
		/// The last image handed to the upload, kept so a retry can resend it.
		/// </summary>
		private CVImage _currentUploadingImage;
		private ICommand<CVImage> _shareCommand;
		private ProgressViewModel _progressVM;
		private bool _showLikeUpload;

		public PostCardViewModel( bool shareToFacebook )
		{
			AnalyticsTitle = "Carte Postale";

			ShareToFacebook = shareToFacebook;

			SetupImages( );
			SetupCancelOrRetakePhoto( );
			SetupOverlays( );
			SetupShare( );

			// First line is today's weekday, day and short month with the first letter uppercased;
			// the second line is the translated place text.
			DateAndPlaceText = string.Format( "{0}\n{1}", DateTime.Now.ToString( "dddd d MMM" ).UpperCaseFirstLetter( ),
			                                  "post_card_place".Translate( ) );

			ShareSubjectText = "post_card_share_subject_text".Translate( );
			ShareText = "post_card_share_text".Translate( );
		}

		public string CancelOrRetakeButtonTitle
		{
			get { return _cancelOrRetakeButtonTitle; }
			private set { this.RaiseAndSetIfChanged( ref _cancelOrRetakeButtonTitle, value ); }
		}

		public CVImage ToggleCameraButtonImage { get; private set; }
		public string ToggleCameraButtonTitle { get; private set; }

		public CVImage TakePhotoButtonImage { get; private set; }
		public CVImage TakePhotoHighlightedButtonImage { get; private set; }

		public IObservable<CancelOrRetakePhotoState> CancelOrRetakePhotoObs
		{
			get { return _cancelOrRetakePhotoSubject; }
		}

		public ICommand<CVImage> ShareCommand { get; private set; }

		public ICommand CancelOrRetakePhoto { get; private set; }
		public ICommand TakePhoto { get; private set; }

		public bool UserHasPhoto
		{
			get { return _userHasPhoto; }
			private set { this.RaiseAndSetIfChanged( ref _userHasPhoto, value ); }
		}

		public IReadOnlyList<CVImage> Overlays { get; private set; }
		public ICommand<int> ChooseOverlayAtIndex { get; private set; }
		public ICommand<CVImage> ChooseOverlay { get; private set; }

		public CVImage ChosenOverlay
		{
			get { return _chosenOverlay; }
			private set { this.RaiseAndSetIfChanged( ref _chosenOverlay, value ); }
		}

		public string OverlaysPagingLabelText
		{
			get { return _overlaysPagingLabelText; }
			private set { this.RaiseAndSetIfChanged( ref _overlaysPagingLabelText, value ); }
		}

		public string DateAndPlaceText { get; private set; }

		public string ShareText { get; private set; }
		public string ShareSubjectText { get; private set; }

		public IProgressViewModel LikeFactoryUploadStatus { get { return _progressVM; } }
		public bool ShowLikeUpload
		{
			get{ return _showLikeUpload; }
			private set{ this.RaiseAndSetIfChanged(ref _showLikeUpload, value); }
		}
		public bool ShareToFacebook{ get; set; }

		void SetupImages( )
		{
			ToggleCameraButtonTitle = "switch_camera".Translate( );
			ToggleCameraButtonImage = EnDurResources.Images.CartePostaleToggleCameraButtonImage;

			TakePhotoButtonImage = EnDurResources.Images.CartePostaleTakePhotoButtonImage;
			TakePhotoHighlightedButtonImage = EnDurResources.Images.CartePostaleTakePhotoHighlightedButtonImage;
		}

		/// <summary>
		/// SetupShare must run before anything uses ShareCommand: the confirmation handler calls
		/// _shareCommand, which is only assigned near the end of this method.
		/// </summary>
		void SetupShare()
		{			
			_progressVM = new ProgressViewModel();
			var confirmShareCommand = ReactiveCommand.Create();
			confirmShareCommand.Subscribe(
				cvimageObj =>
				{
					var cvimage = (CVImage) cvimageObj;
					// Shows a two-choice prompt; only the OK choice, mapped to RetryOperation,
					// goes on to start the upload.
					var sub = UserError.Throw(new UserError(null, "are_you_sure_send_like_to_facebook?".Translate(),
					                                        new[] {
						                                        new RecoveryCommand("cancel".Translate( )){ IsCancel = true,
							                                        RecoveryResult = RecoveryOptionResult.CancelOperation
						                                        },
						                                        new RecoveryCommand("ok".Translate( )){
							                                        RecoveryResult = RecoveryOptionResult.RetryOperation
						                                        }
					                                        }))
					          .Subscribe(result =>
					                     {
						                     if (result == RecoveryOptionResult.RetryOperation)
						                     {
										_shareCommand.Execute(cvimage);
						                     }
					                     });
					RegisterDisposable(sub);
				});
			ShareCommand = confirmShareCommand.Decorate<CVImage>();


			// Each run resets the progress UI and cancels any earlier upload before creating a new
			// token. ShowLikeUpload is set to false and back to true so a change is raised even if
			// it was already true.
			var shareCommand =
				ReactiveCommand.CreateAsyncObservable<CVWebClientProgressInformation>(imageObj =>
				{
					ShowLikeUpload = false;
					CancelIfNeeded();

					_cts = new System.Threading.CancellationTokenSource();

					// Remembered for the retry path in cancelOrRetryLikeCommand.
					_currentUploadingImage = (CVImage) imageObj;

					_progressVM.Progress = 0;
					_progressVM.ProgressButtonHidden = false;
					_progressVM.ProgressButtonText = "cancel".Translate();
					_progressVM.ProgressStatus = "";
					ShowLikeUpload = true;
					return LikeFactories.UploadPictureToFacebook(_currentUploadingImage, _cts.Token);
				});
			RegisterDisposable(shareCommand);

			RegisterDisposable(
				shareCommand.Subscribe(
					progress =>
					{
						_progressVM.Progress = progress.Progress;
						_progressVM.ProgressStatus = progress.IsSuccess ? "like_sent".Translate() : progress.StatusLocalizedDescription;
						// On success the progress button becomes "done" and its command is swapped
						// for one that navigates back, which replaces the cancel/retry command set
						// at the end of this method.
						if (progress.IsSuccess)
						{
							_progressVM.ProgressButtonText = "done".Translate();

							_progressVM.ProgressStartOrCancelCommand = CreateGoBackCommand();
						}
					}));

			RegisterDisposable(
				shareCommand.ThrownExceptions
				            .Do(_ =>
				                {
					                // Clearing the token here is what makes the next progress
					                // button tap retry rather than cancel.
					                CancelIfNeeded();
					                _progressVM.ProgressButtonText = "retry".Translate();
					                _progressVM.ProgressButtonHidden = false;
				                })
				            .Subscribe(ex =>
				                       {
					                       _progressVM.ProgressStatus = "sending_like_failed".Translate();

					                       CVLog.Debug(ex.Message);
					                       if (ex.InnerException != null)
					                       {
						                       CVLog.Debug(ex.InnerException.Message);
					                       }
				                       }));

			// Shows the sending status whenever the upload starts executing; the progress and
			// error handlers overwrite it later.
			RegisterDisposable(
				shareCommand.IsExecuting.WhereTrue().Select(_ => "like_sending".Translate())
				            .BindTo(_progressVM, vm => vm.ProgressStatus));
			// The button is hidden only while idle with a last result that was not a success and
			// no retry set up; CombineLatest waits for the first progress value before emitting.
			RegisterDisposable(
				shareCommand.IsExecuting
				            .CombineLatest(shareCommand, (executing, sending) => !executing && !sending.IsSuccess && _cts != null)
				            .BindTo(_progressVM, vm => vm.ProgressButtonHidden));

			// The decorated upload command is kept private, so uploads start only through the
			// confirmation in ShareCommand or through retry.
			_shareCommand = shareCommand.Decorate<CVImage>();

			var cancelOrRetryLikeCommand = ReactiveCommand.Create();
			RegisterDisposable(cancelOrRetryLikeCommand);
			RegisterDisposable(
				cancelOrRetryLikeCommand.Subscribe(_ =>
				{
					// With a live token the tap cancels the running upload. After a failure the
					// token is null, so the same tap re-runs the upload with
					// _currentUploadingImage.
					if(_cts != null)
					{
						CancelIfNeeded();
						return;
					}
					shareCommand.Execute(_currentUploadingImage);
				}));

			_progressVM.ProgressStartOrCancelCommand = cancelOrRetryLikeCommand;
		}

		/// <summary>
		/// Cancels, disposes and nulls the token so later checks see no upload. Calling it again,
		/// or with no upload, does nothing.
		/// </summary>
		void CancelIfNeeded( )
		{
			if (_cts != null)
			{
				_cts.Cancel( );
				_cts.Dispose( );
				_cts = null;
			}
		}

		void SetupCancelOrRetakePhoto( )
		{
			var command = ReactiveCommand.Create( );
			RegisterDisposable( command );

			// The state is chosen from UserHasPhoto before the Do step clears it, so a retake
			// emits RetakePhoto and leaves UserHasPhoto false, which flips the button title back
			// to cancel.
			RegisterDisposable(
				command.Select( _ => UserHasPhoto
					                     ? CancelOrRetakePhotoState.RetakePhoto
					                     : CancelOrRetakePhotoState.Cancel )
				       .Do( _ =>
				            {
					            if (UserHasPhoto)
					            {
						            UserHasPhoto = false;
					            }
				            } )
				       .Subscribe( _cancelOrRetakePhotoSubject ) );
			CancelOrRetakePhoto = command;

			// The button title follows UserHasPhoto: cancel when there is no photo, retake when
			// there is one.
			RegisterDisposable(
				this.WhenAnyValue( self => self.UserHasPhoto )
				    .Select( userHasPhoto => !userHasPhoto ? "cancel".Translate( ) : "retake_photo".Translate( ) )
				    .BindTo( this, self => self.CancelOrRetakeButtonTitle ) );

			var takePhotoCommand = ReactiveCommand.Create( );
			RegisterDisposable( takePhotoCommand );
			// Taking a photo only sets the flag; the button title and the next CancelOrRetakePhoto
			// state follow from it.
			RegisterDisposable( takePhotoCommand.Subscribe( _ => UserHasPhoto = true ) );
			TakePhoto = takePhotoCommand;
		}

		void SetupOverlays( )
		{
			// Materialised once so indexing and Count stay stable for the picker and the paging
			// label.
			Overlays = Mirivan.Mobile.eCommunity.Overlays.All( )
		                     .ToList( );

			var chooseOverlayCommand = ReactiveCommand.Create( );
			RegisterDisposable( chooseOverlayCommand );
			RegisterDisposable( chooseOverlayCommand.Cast<CVImage>( )
													.Subscribe( overlay => ChosenOverlay = overlay ) );
			ChooseOverlay = chooseOverlayCommand.Decorate<CVImage>( );

			var chooseOverlayAtIndexCommand = ReactiveCommand.Create( );
			RegisterDisposable( chooseOverlayAtIndexCommand );
			// Invalid indices are dropped; a valid index is routed through ChooseOverlay, so both
			// entry points update ChosenOverlay the same way.
			RegisterDisposable( chooseOverlayAtIndexCommand.Cast<int>( )
			                                               .WhereIndexIsValidForList( this, self => self.Overlays )
			                                               .Select( index => Overlays[index] )
			                                               .InvokeCommand( this, self => self.ChooseOverlay ) );
			ChooseOverlayAtIndex = chooseOverlayAtIndexCommand.Decorate<int>( );

			// The post card has to start off with an overly, so just pick the first one we have
			ChosenOverlay = Overlays.FirstOrDefault( );
			// The label shows a 1-based position against the total; for the third of five overlays
			// it reads "3 / 5".
			RegisterDisposable(
				this.WhenAnyValue( self => self.ChosenOverlay )
				    .WhereNotNull( )
				    .Select( overlay => Overlays.ToList( )
				                                .IndexOf( overlay ) )
				    .Select( chosenOverlayIndex => string.Format( "{0} / {1}", chosenOverlayIndex + 1, Overlays.Count ) )
				    .BindTo( this, self => self.OverlaysPagingLabelText ) );
		}

		/// <summary>
		/// Used as the progress button command after a successful upload; it goes back through the
		/// eCommunity router with an animated, modal navigation context.
		/// </summary>
		ICommand CreateGoBackCommand( )
		{
			var command = ReactiveCommand.Create( );
			RegisterDisposable( command );
			RegisterDisposable(
				command.Subscribe( _ =>
				{
					var router = DI.GetService<IECommunityRouter>( null );
					NavigationContext nav = NavigationContext.Default;
					nav = nav.SetAnimated( true );
					router.GoBack( nav.SetModal( true ) );
				} ) );
			return command;
		}
	}
}
