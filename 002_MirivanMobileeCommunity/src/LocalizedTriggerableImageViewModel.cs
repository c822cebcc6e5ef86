/*
 * Extends the triggerable image view model with images chosen per language through
 * LocalizedImageUtil. It also adds a way to turn a plain callback into its command.
 */
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using Mirivan.Mobile.Toolkit;
using ReactiveUI.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class LocalizedTriggerableImageViewModel : TriggerableImageViewModel
	{
		/// <summary>
		/// langsVM is ignored here; no image or command is set.
		/// </summary>
		public LocalizedTriggerableImageViewModel(ILanguagesViewModel langsVM = null) : base()
		{
		}

		public LocalizedTriggerableImageViewModel(CVImage image) : base(image, null)
		{
		}

		public LocalizedTriggerableImageViewModel(string imageFilePathWithoutExtension, ILanguagesViewModel langsVM = null, ICommand command = null) : base(LocalizedImageUtil.LocalizedImageWithFilePath(imageFilePathWithoutExtension, langsVM), command)
		{
		}

		public void SetOnCommandExecuted(Action action)
		{
			// Replaces Command with a new ReactiveCommand whose executions invoke action when it
			// is not null. A previously set command is not disposed here.
			var command = new ReactiveCommand();

			RegisterDisposable(command);
			RegisterDisposable(
				command
				.Subscribe(_ => {
					action?.Invoke();
				})
			);

			Command = command;
		}

		public void SetImageFilePathWithoutExtension(string imageFilePathWithoutExtension)
		{
			// Unlike the string constructor, this call passes no languages view model.
			var imageObs = LocalizedImageUtil.LocalizedImageWithFilePath(imageFilePathWithoutExtension);

			SetImageObs(imageObs);
		}
	}
}
