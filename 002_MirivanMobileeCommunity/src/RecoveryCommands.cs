/*
 * Builds ReactiveUI recovery commands with translated captions: a cancel option that accepts a
 * custom title, and a retry option.
 */
using ReactiveUI;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public static class RecoveryCommands
	{
		/// <summary>
		/// A null title falls back to the translated "cancel" text.
		/// </summary>
		public static RecoveryCommand NewCancelCommand(string title = null)
		{
			title = title ?? "cancel".Translate();
			return new RecoveryCommand(title) {
				IsCancel = true,
				RecoveryResult = RecoveryOptionResult.CancelOperation
			};
		}

		public static RecoveryCommand NewRetryCommand()
		{
			return new RecoveryCommand("retry".Translate()) {
				RecoveryResult = RecoveryOptionResult.RetryOperation
			};
		}
	}
}
