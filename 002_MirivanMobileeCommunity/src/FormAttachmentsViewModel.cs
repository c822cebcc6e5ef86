/*
 * Keeps the list of attachments on a form. Each new attachment is named from a translated per-type
 * pattern and a counter. The view deletes attachments through DeleteAttachmentCommand, and
 * removing the last one emits on GoBackObs so the view can leave the now empty summary. The
 * command and its subscription are registered with the base class's disposables.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public class FormAttachmentsViewModel : AnalyticsViewModel
	{
		ISubject<Unit> _goBackSubject = new Subject<Unit>();

		public FormAttachmentsViewModel()
		{
			Title = "forms.attachments_summary.title".Translate();
			Attachments = new ReactiveList<FormAttachmentViewModel>();

			SetupCommands();
		}

		public ReactiveList<FormAttachmentViewModel> Attachments {
			get;
			private set;
		}

		public ICommand<FormAttachmentViewModel> DeleteAttachmentCommand {
			get;
			private set;
		}

		public IObservable<Unit> GoBackObs {
			get {
				return _goBackSubject;
			}
		}

		public void AddAttachment(String path, FormAttachmentType type)
		{
			var attachment = new FormAttachmentViewModel(GetNewAttachmentName(type), path, type);
			Attachments.Add(attachment);
		}

		void SetupCommands()
		{
			var deleteAttachmentCommand = ReactiveCommand.Create();
			RegisterDisposable(deleteAttachmentCommand);

			RegisterDisposable(
				deleteAttachmentCommand.Cast<FormAttachmentViewModel>().Subscribe(attachment =>
				{
					Attachments.Remove(attachment);

					if (Attachments.IsEmpty) {
						_goBackSubject.OnNext(Unit.Default);
					}
				})
			);

			DeleteAttachmentCommand = deleteAttachmentCommand.Decorate<FormAttachmentViewModel>();
		}

		String GetNewAttachmentName(FormAttachmentType type)
		{
			// The counter is the number of attachments of the same type, not a running total. With
			// photos 1 and 2 present, deleting photo 1 leaves a count of 1, so the next photo is
			// numbered 2 again.
			int number = Attachments.Count(att => att.AttachmentType == type) + 1;
			String nameFormat = null;

			switch (type) {
			case FormAttachmentType.Photo:
				nameFormat = "attachment_photo_name_{0}".Translate();
				break;
			case FormAttachmentType.Sound:
				nameFormat = "attachment_sound_name_{0}".Translate();
				break;
			}

			return String.Format(nameFormat, number);
		}
	}
}
