/*
 * Registers a global ReactiveUI user-error handler that shows each error as an Android alert
 * dialog and reports the chosen recovery result through an observable. The handler returns a
 * Subject at once and builds the dialog on the UI thread, so the caller receives one value and
 * then completion later. Disposing the returned object unregisters the handler.
 */
using System;
using System.Linq;
using ReactiveUI;

using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.App;
using System.Reactive;
using Android.Content;
using Android.OS;
using i18nNet;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public static class CVUserErrorAlertDialog
	{
		public static IDisposable RegisterHandler(Context context)
		{
			return UserError.RegisterHandler(error =>
				{
					var options = error.RecoveryOptions.ToArray();
					var result = new Subject<RecoveryOptionResult>();
					// The Subject is returned right away. A value arrives when a button is tapped
					// or the dialog is cancelled.
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
						{
							AlertDialog.Builder alert = null;
							// From Lollipop on the dialog uses the app's alert dialog theme. Older
							// versions get the default style.
							if (Device.RunLollipopOrHigher())
							{
								alert = new AlertDialog.Builder(context, Resource.Style.AppTheme_AlertDialog)
												.SetCancelable(true)
												.SetTitle(error.ErrorMessage)
												.SetMessage(error.ErrorCauseOrResolution);
							}
							else
							{
								alert = new AlertDialog.Builder(context).SetCancelable(true)
												.SetTitle(error.ErrorMessage)
									   			.SetMessage(error.ErrorCauseOrResolution);                            
							}

							var buttonClickedAction = new Action<IRecoveryCommand>(option =>
								{
									// A recovery option that carries no result counts as
									// CancelOperation.
									RecoveryOptionResult val = RecoveryOptionResult.CancelOperation;
									if (option.RecoveryResult != null)
									{
										val = option.RecoveryResult.Value;
									}

									result.OnNext(val);
									result.OnCompleted();
								});
							// With no options there is a plain OK button, and it emits CancelOperation.
							if (options.Length == 0)
							{
								alert.SetPositiveButton("ok".Translate(), (sender, args) => { result.OnNext(RecoveryOptionResult.CancelOperation); result.OnCompleted(); });
							}
							// Options map to buttons by position: the first becomes negative, the
							// second positive, the third neutral, and any further options get no
							// button. For example, two options give options[0] as negative and
							// options[1] as positive.
							if (options.Length > 0)
							{
								var cancelOption = options[0];
								alert.SetNegativeButton(cancelOption.CommandName, (sender, args) => buttonClickedAction(cancelOption));
							}
							if (options.Length > 1)
							{
								var positiveOption = options[1];
								alert.SetPositiveButton(positiveOption.CommandName, (sender, args) => buttonClickedAction(positiveOption));
							}
							if (options.Length > 2)
							{
								var neutralOption = options[2];
								alert.SetNeutralButton(neutralOption.CommandName, (sender, args) => buttonClickedAction(neutralOption));
							}

							var dialog = alert.Show();
							// The dialog is cancelable, so it can be dismissed without pressing a
							// button. That dismissal also emits CancelOperation and completes, so
							// the subscriber still gets a value.
							dialog.CancelEvent += (sender, args) => { result.OnNext(RecoveryOptionResult.CancelOperation); result.OnCompleted(); };
						});

					return result;
				});
		}
	}
}
