/*
 * Represents one queued offline form stored as a zip file. Its title, date and form id are derived
 * from the zip's file name, and it sends the zip to the server while reporting through a
 * ProgressViewModel that it shares with its owner. SendToServer creates a cancellation source and
 * rebinds the progress button, so a press during an upload cancels it and a press after cancel or
 * failure starts again. On completion or deletion the zip is removed and HasBeenSentOrDeleted
 * turns true, which owners observe to drop the form. The changeShowProgress callback lets the
 * owning screen show or hide its progress panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using Mirivan.Mobile.Toolkit;
using System.Reactive;
using Mirivan.Mobile.eCommunity.Domain;
using Mirivan.Mobile.eCommunity.Domain.Forms;
using ReactiveUI;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public class OfflineFormViewModel : BaseViewModel
	{
		CVImage _sendIcon;
		bool _hasBeenSentOrDeleted;
		bool _isSelected;

		String _zipFilePath;
		IECommunityClient _client;
		String _formId;
		/// <summary>
		/// Set by SendToServer and cleared by CancelSendingIfNeeded. The progress command reads
		/// null as nothing to cancel, so a press then starts a new upload.
		/// </summary>
		CancellationTokenSource _cts;

		ProgressViewModel _progressViewModel;
		Action<bool> _changeShowProgress;

		public String FormattedDate { get; protected set; }
		public CVColor TitleColor { get; protected set; }
		public bool IsInEditModeIOS { get; set; }
		public CVColor DateColor { get; protected set; }

		public CVImage SendIcon {
			get {
				return _sendIcon;
			}
			set {
				this.RaiseAndSetIfChanged (ref _sendIcon, value);
			}
		}

		public bool HasBeenSentOrDeleted {
			get {
				return _hasBeenSentOrDeleted;
			}
			set {
				this.RaiseAndSetIfChanged (ref _hasBeenSentOrDeleted, value);
			}
		}

		public bool IsSelected {
			get {
				return _isSelected;
			}
			set {
				this.RaiseAndSetIfChanged (ref _isSelected, value);
			}
		}

		public OfflineFormViewModel (String zipFilePath, ProgressViewModel progressViewModel, Action<bool> changeShowProgress)
		{
			_zipFilePath = zipFilePath;
			_progressViewModel = progressViewModel;
			_client = DI.GetService<IECommunityClient> ();

			IDesignViewModel designViewModel = DI.GetService<IDesignViewModel>();
			TitleColor = designViewModel.ListEvenCellTextColor;
			DateColor = CVColor.DarkGreyColor;
			SendIcon = EnDurResources.Images.FormSendIcon.CreateTintedImageWithColor(TitleColor);

			SetupNameIdAndDate ();

			_changeShowProgress = changeShowProgress;
		}

		/// <summary>
		/// The same icon slot shows a delete image in edit mode and the send image otherwise, both
		/// tinted with the title color. SendIcon raises a change so a bound cell redraws.
		/// </summary>
		public void ToggleEditModeIOS()
		{
			IsInEditModeIOS = !IsInEditModeIOS;

			if (IsInEditModeIOS)
				SendIcon = EnDurResources.Images.FormDeleteIcon.CreateTintedImageWithColor(TitleColor);
			else
				SendIcon = EnDurResources.Images.FormSendIcon.CreateTintedImageWithColor(TitleColor);
		}

		/// <summary>
		/// Asks through a ReactiveUI UserError with Cancel and Delete choices. Delete is mapped to
		/// RetryOperation, so only that answer reaches DeleteWithoutPrompt.
		/// </summary>
		public void Delete ()
		{
			IDisposable disposable = null;

			var rs = new List<IRecoveryCommand> {
				new RecoveryCommand("cancel".Translate(), null) {
					IsCancel = true,
					RecoveryResult = RecoveryOptionResult.CancelOperation
				},
				new RecoveryCommand("delete".Translate(), null) {
					IsCancel = false,
					RecoveryResult = RecoveryOptionResult.RetryOperation
				}
			};

			var error = UserError.Throw(new UserError("", "delete_this_form?".Translate(), rs));

			disposable = error.Subscribe(result =>
			{
				if (result == RecoveryOptionResult.RetryOperation) {
					DeleteWithoutPrompt();
				}
			});

			RegisterDisposable(disposable);
		}

		public void ToggleSelected()
		{
			IsSelected = !IsSelected;
		}

		/// <summary>
		/// The flag is raised before the file is touched, so observers drop the form even when the
		/// zip is already gone; the Exists check skips Delete in that case.
		/// </summary>
		public void DeleteWithoutPrompt()
		{
			HasBeenSentOrDeleted = true;

			if (File.Exists (_zipFilePath))
				File.Delete (_zipFilePath);
		}

		/// <summary>
		/// The zip name without its extension carries the form name, date and id, which
		/// Domain.Forms.Forms parses out. The date is printed with a translated format string.
		/// </summary>
		void SetupNameIdAndDate ()
		{
			String zipFileName = Path.GetFileNameWithoutExtension(_zipFilePath);
			String formName = Domain.Forms.Forms.GetFormNameWithZipName (zipFileName);
			DateTime date = Domain.Forms.Forms.GetFormDateTimeWithZipName (zipFileName);

			Title = String.Format ("offline_form_title_{0}".Translate(), formName);
			FormattedDate = String.Format ("offline_form_date_{0}".Translate(), date.ToString("offline_form_date_format".Translate()));

			_formId = Domain.Forms.Forms.GetFormIdWithZipName (zipFileName);
		}

		/// <summary>
		/// Replaces the shared progress button's command with one bound to this form. With no
		/// active token a press sends; otherwise it cancels and asks the owner to hide the panel.
		/// Each call registers a new command and subscription here.
		/// </summary>
		void SetupProgressCommand()
		{
			var command = ReactiveCommand.Create();
			RegisterDisposable(command);

			IDisposable disposable = command.Subscribe(
				onNext: _ => {
					if (_cts == null)
						SendToServer();
					else {
						CancelSendingIfNeeded();
						_changeShowProgress(false);
					}
				}
			);

			RegisterDisposable(disposable);

			_progressViewModel.ProgressStartOrCancelCommand = command;
		}

		/// <summary>
		/// Subscribes to the client's progress stream to drive the progress view, then returns the
		/// same observable so callers can follow the progress as well.
		/// </summary>
		public IObservable<CVWebClientProgressInformation> SendToServer ()
		{
			// Cancels any earlier upload of this form before making a new token, so at most one
			// token is live for it.
			CancelSendingIfNeeded();
			_cts = new CancellationTokenSource();

			SetupProgressCommand();

			_progressViewModel.Progress = 0.0f;
			_progressViewModel.ProgressButtonHidden = false;
			_progressViewModel.ProgressButtonText = "cancel".Translate();
			_progressViewModel.ProgressStatus = "";

			_changeShowProgress (true);

			IObservable<CVWebClientProgressInformation> obs = _client.SendResponseToForm (
				_formId,
				_zipFilePath,
				_cts.Token
			);

			// An error cancels and clears the token, so the button, now reading retry, starts a
			// new upload on its next press. Completion swaps in a command that only hides the
			// panel, then deletes the zip.
			IDisposable disposable = obs.Subscribe(progress => {
				_progressViewModel.Progress = progress.Progress;
				_progressViewModel.ProgressStatus = progress.StatusLocalizedDescription.Translate();
			}, ex => {
				CancelSendingIfNeeded();
				_progressViewModel.ProgressButtonText = "retry".Translate();
				_progressViewModel.ProgressStatus = ex.Message.Translate();
			}, () => {
				_progressViewModel.ProgressButtonText = "done".Translate();
				_progressViewModel.ProgressStatus = "form_sent".Translate();
				var command = ReactiveCommand.Create();

				command.Subscribe(_ => _changeShowProgress(false));
				_progressViewModel.ProgressStartOrCancelCommand = command;
				
				DeleteWithoutPrompt();
			});
			
			RegisterDisposable(disposable);

			return obs;
		}

		/// <summary>
		/// Cancels through the token given to SendResponseToForm and forgets the source, so a
		/// second call does nothing.
		/// </summary>
		public void CancelSendingIfNeeded()
		{
			if (_cts != null) {
				_cts.Cancel();
				_cts = null;
			}
		}
	}
}
