/*
 * Lists the offline form zips found in the app's offline forms directory and sends them one after
 * another, either all of them or only the selected ones. Every form shares this screen's Progress
 * view model and toggles ShowProgress through a callback. Each form's HasBeenSentOrDeleted and
 * IsSelected are watched to keep OfflineForms and SelectedOfflineForms in step. _sendingForm marks
 * the upload in flight, and _failedFormSubscription holds at most one watcher for a form whose
 * upload failed. Sending removes forms from the very list it walks, so the queue ends when that
 * list is empty.
 */
using System;
using ReactiveUI;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Timers;
using Mirivan.Mobile.eCommunity.Domain;
using Mirivan.Mobile.eCommunity.Domain.Forms;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using System.Reactive.Disposables;

namespace Mirivan.Mobile.eCommunity
{
	public class OfflineFormsViewModel : AnalyticsViewModel
	{
		bool _showProgress;
		bool _showEmptyText;

		OfflineFormViewModel _sendingForm;
		readonly SerialDisposable _failedFormSubscription = new SerialDisposable();

		public ReactiveList<OfflineFormViewModel> OfflineForms { get; set; }
		public ReactiveList<OfflineFormViewModel> SelectedOfflineForms { get; set; }
		public String SendAllFormsButtonText { get; protected set; }
		public CVColor SendAllColor { get; protected set; }
		public bool IsInEditModeIOS { get; protected set; }
		public ProgressViewModel Progress { get; protected set; }
		public bool ShowProgress {
			get {
				return _showProgress;
			}
			set {
				this.RaiseAndSetIfChanged (ref _showProgress, value);
			}
		}

		public bool ShowEmptyText {
			get {
				return _showEmptyText;
			}
			set {
				this.RaiseAndSetIfChanged (ref _showEmptyText, value);
			}
		}

		public String EmptyText { get; set; }
		public CVColor EmptyTextColor { get; protected set; }

		public OfflineFormsViewModel()
		{
			IDesignViewModel designViewModel = DI.GetService<IDesignViewModel>();

			Title = "offline_forms".Translate();
			EmptyText = "no_offline_forms".Translate();
			SendAllColor = designViewModel.ListEvenCellTextColor;
			EmptyTextColor = SendAllColor;
			Progress = new ProgressViewModel();
			// Order matters: Progress must exist before the forms that share it are built, and
			// SelectedOfflineForms must exist before SetupOfflineForms, whose IsSelected
			// subscriptions fire at once.
			SetupSelectedOfflineForms();
			SetupOfflineForms();

			SendAllFormsButtonText = "send_all_forms".Translate();
			// The Changed subscription only sees later changes, so the starting empty state is set
			// here.
			ShowEmptyText = OfflineForms.Count == 0;
		}

		public void DeleteSelectedForms()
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

			var error = UserError.Throw(new UserError("", "delete_selected_forms?".Translate(), rs));

			disposable = error.Subscribe(result =>
			{
				if (result == RecoveryOptionResult.RetryOperation) {
					// DeleteWithoutPrompt sets HasBeenSentOrDeleted, and the subscription set up
					// in SetupOfflineForms then removes the form from SelectedOfflineForms, so the
					// loop runs over a copy.
					foreach (OfflineFormViewModel fvm in SelectedOfflineForms.ToList()) {
						fvm.DeleteWithoutPrompt();
						OfflineForms.Remove(fvm);
					}

					SelectedOfflineForms.Clear();
				}
			});

			RegisterDisposable(disposable);
		}

		/// <summary>
		/// Passes the live OfflineForms list, which SendForms shrinks as each form completes.
		/// </summary>
		public void SendAllForms()
		{
			CancelSendingIfNeeded();

			Progress.Progress = 0.0f;
			Progress.ProgressButtonHidden = false;
			Progress.ProgressButtonText = "cancel".Translate();
			Progress.ProgressStatus = "";

			ShowProgress = true;

			SetupProgressCommand(OfflineForms);
			SendForms(OfflineForms);
		}

		public void SendSelectedForms()
		{
			CancelSendingIfNeeded();

			Progress.Progress = 0.0f;
			Progress.ProgressButtonHidden = false;
			Progress.ProgressButtonText = "cancel".Translate();
			Progress.ProgressStatus = "";

			ShowProgress = true;

			SetupProgressCommand(SelectedOfflineForms);
			SendForms(SelectedOfflineForms);
		}

		/// <summary>
		/// _sendingForm is null after a cancel or failure, so a press resumes with whatever is
		/// still left in formsToSend.
		/// </summary>
		void SetupProgressCommand(ReactiveList<OfflineFormViewModel> formsToSend)
		{
			var command = ReactiveCommand.Create();
			RegisterDisposable(command);

			IDisposable disposable = command.Subscribe(
				onNext: _ => {
					if (_sendingForm == null)
						SendForms(formsToSend);
					else {
						CancelSendingIfNeeded();
						ShowProgress = false;
					}
				}
			);

			RegisterDisposable(disposable);

			Progress.ProgressStartOrCancelCommand = command;
		}

		public void ToggleEditModeIOS()
		{
			IsInEditModeIOS = !IsInEditModeIOS;

			foreach (OfflineFormViewModel offlineFormViewModel in OfflineForms)
				offlineFormViewModel.ToggleEditModeIOS();
		}

		/// <summary>
		/// Always sends the first form in the list and recurses on completion. The completed form
		/// is removed from OfflineForms and SelectedOfflineForms, which shrinks the list passed in.
		/// With three forms, three completions empty the list, and the fourth call reaches the done
		/// branch.
		/// </summary>
		void SendForms(ReactiveList<OfflineFormViewModel> forms)
		{
			IDisposable disposable = null;
			// Drops any watcher left from an earlier failed form before the next one starts.
			_failedFormSubscription.Disposable = null;

			if (forms.Count > 0) {
				var form = forms.First();
				_sendingForm = form;

				// SendToServer rebinds the shared progress button to this form's own command,
				// replacing the one that SetupProgressCommand set.
				disposable = form.SendToServer().Subscribe(progress => {
					Progress.Progress = progress.Progress;
					Progress.ProgressStatus = progress.StatusLocalizedDescription.Translate();
				}, ex => {
					CancelSendingIfNeeded();
					Progress.ProgressButtonText = "retry".Translate();
					Progress.ProgressStatus = ex.Message;

					// After a failure the button holds the form's own command, so retry resends
					// just this form. Once it is sent or deleted, this watcher removes it and
					// resumes the rest of the queue.
					_failedFormSubscription.Disposable = form.WhenAnyValue(f => f.HasBeenSentOrDeleted).WhereTrue()
						.Subscribe(_ => 
							{
								if (OfflineForms.Contains(form)) 
									OfflineForms.Remove(form);

								SendForms(forms);
							});
				}, onCompleted: () => {
					OfflineForms.Remove(form);

					if (SelectedOfflineForms.Contains(form))
						SelectedOfflineForms.Remove(form);
					
					SendForms(forms);
				});

				RegisterDisposable(disposable);
			} else {
				// Also reached at once when the list starts empty, for example when nothing is
				// selected, so the panel shows done straight away.
				Progress.ProgressButtonText = "done".Translate();
				Progress.ProgressStatus = "form_sent".Translate();
				var command = ReactiveCommand.Create();

				command.Subscribe(_ => ShowProgress = false);
				Progress.ProgressStartOrCancelCommand = command;
			}
		}

		/// <summary>
		/// Builds one view model per file in the directory. The Select is lazy, so the forms and
		/// their subscriptions are created when AddRange enumerates it.
		/// </summary>
		void SetupOfflineForms()
		{
			OfflineForms = new ReactiveList<OfflineFormViewModel>();

			if (Directory.Exists(MobileDirectory.AppOfflineFormsDirectory)) {
				IEnumerable<OfflineFormViewModel> formVMs = Directory.EnumerateFiles(MobileDirectory.AppOfflineFormsDirectory).Select (filePath => 
				{
					var form = new OfflineFormViewModel(filePath, Progress, (show) => {
						ShowProgress = show;
					});

					RegisterDisposable(form.WhenAnyValue(f => f.HasBeenSentOrDeleted).WhereTrue().Subscribe(_ => 
					{
						if (OfflineForms.Contains(form)) 
							OfflineForms.Remove(form);

						if (SelectedOfflineForms.Contains(form))
							SelectedOfflineForms.Remove(form);
					}));

					// WhenAnyValue emits the current value at once, so each new form first reports
					// false, which finds nothing to remove.
					RegisterDisposable(form.WhenAnyValue(f => f.IsSelected).Subscribe(selected => 
					{
						if (selected)
							SelectedOfflineForms.Add(form);
						else if (SelectedOfflineForms.Contains(form))
							SelectedOfflineForms.Remove(form);
					}));

					return form;
				});

				OfflineForms.AddRange(formVMs);
			}

			IDisposable disposable = OfflineForms.Changed.Select (
				_ => {
					return (OfflineForms.Count == 0);
				}
			).Subscribe(isEmpty => {
				ShowEmptyText = isEmpty;
			});
			RegisterDisposable(disposable);
		}

		void SetupSelectedOfflineForms()
		{
			SelectedOfflineForms = new ReactiveList<OfflineFormViewModel>();
		}

		/// <summary>
		/// Cancels only the form now uploading and forgets it; forms later in the queue stay in
		/// their lists.
		/// </summary>
		public void CancelSendingIfNeeded()
		{
			if (_sendingForm != null) {
				_sendingForm.CancelSendingIfNeeded();
				_sendingForm = null;
			}
		}
	}
}
