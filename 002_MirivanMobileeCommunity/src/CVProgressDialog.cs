/*
 * Builds Android progress dialogs and binds them to view-model observables, with
 * CreateProgressDialog choosing the theme for both binding methods. Each binding method runs every
 * update on the UI thread through the shared dispatcher and returns its subscriptions, which the
 * caller disposes to stop updates. The loading variant reuses one spinner dialog, while the
 * progress variant builds a fresh horizontal dialog each time its show stream emits true.
 */
using System;
using Android.App;
using Android.Content;
using Mirivan.Mobile.Toolkit;
using System.Windows.Input;
using System.Reactive.Linq;
using System.Collections.Generic;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	public static class CVProgressDialog
	{
		/// <summary>
		/// Returns a dialog that is not yet shown; when Device.RunLollipopOrHigher() is true the
		/// app's alert dialog style is applied, otherwise the platform default theme is used.
		/// </summary>
		public static ProgressDialog CreateProgressDialog(Context context)
		{
			if (Device.RunLollipopOrHigher())
			{
				return new ProgressDialog(context, Resource.Style.AppTheme_AlertDialog);
			}
			else
			{
				return new ProgressDialog(context);
			}
		}

        /// <summary>
        /// The dialog is created once and reused for every ShowLoaderObs emission; status text is
        /// applied even while hidden, so the latest message is already set when the dialog appears.
        /// </summary>
        public static List<IDisposable> ShowProgressDialogWithLoadingStatus(ILoadingViewModel vm, Context context, ICommand cancelCommand = null)
        {
            var subscription = new List<IDisposable>();
            IDisposable internalDisposable = null;

            ProgressDialog dialog = CreateProgressDialog(context);
                // Without a cancel command no button is added and the default cancelable setting
                // stays; with one, back-press cancelling is turned off and the button runs the
                // command and then dismisses.
                if (cancelCommand != null)
                {
                    dialog.SetButton(-2, "cancel".Translate(), (object sender, DialogClickEventArgs args) =>
                        {
                            cancelCommand.Execute(null); dialog.Dismiss();
                        }
                    );
                    dialog.SetCancelable(false);
                }
                     
                internalDisposable = vm.StatusTextObs.Subscribe((string text) => CVUIThreadDispatcher.SharedDispatcher.Invoke(() => dialog.SetMessage(text)));
                subscription.Add(internalDisposable);
                
            // Shows an indeterminate spinner when the stream is true and the dialog is hidden;
            // otherwise a showing dialog is dismissed.
            internalDisposable = vm.ShowLoaderObs.Subscribe((bool showLoader) => CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                        {
                            if(showLoader && !dialog.IsShowing)
                            {
                                dialog.Indeterminate = true;
                                dialog.Show();
                            }
                            else if(dialog.IsShowing)
                            {
                                dialog.Dismiss();
                            }
                    })
                  );
                  
                  subscription.Add(internalDisposable);
                  
            
            return subscription;
        }

		/// <summary>
		/// dialogUpload is shared by both subscriptions: the first replaces it on every true, and
		/// the second writes into whichever instance is current.
		/// </summary>
		public static List<IDisposable> ShowProgressDialogWithProgressStatus(IProgressViewModel vm, Context context, IObservable<bool> showDialogObs)
		{
			var subscription = new List<IDisposable>();
			IDisposable internalDisposable = null;

			ProgressDialog dialogUpload = null;
			internalDisposable = showDialogObs.Subscribe((show) =>
				{
					CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
						{
							if (show)
							{
								dialogUpload = CreateProgressDialog(context);
								dialogUpload.SetCancelable(false);
								dialogUpload.Max = 100;
								dialogUpload.Indeterminate = false;
								dialogUpload.SetProgressStyle(ProgressDialogStyle.Horizontal);
								dialogUpload.SetMessage(vm.ProgressStatus);
								// The button only forwards to ProgressStartOrCancelCommand;
								// closing the dialog is left to showDialogObs emitting false.
								dialogUpload.SetButton((int)DialogButtonType.Negative, "cancel".Translate(), (object sender, DialogClickEventArgs args) => { vm.ProgressStartOrCancelCommand.Execute(null); });
								dialogUpload.Show();
							}
							else
							{
								if (dialogUpload != null)
								{
									dialogUpload.Dismiss();
								}
							}
						});
				}
			);
			subscription.Add(internalDisposable);

			// CombineLatest fires once all five streams have emitted and then on any change;
			// showDialogObs is included only so a show also republishes the latest values, and its
			// own value is discarded.
			internalDisposable = vm.ProgressButtonHiddenObs.CombineLatest(
                    vm.ProgressButtonTextObs, vm.ProgressObs, vm.ProgressStatusObs, showDialogObs, 
                    (buttonHidden, buttonText, progress, status, _) => new { buttonHidden,buttonText,progress, status})
                   .Subscribe((status) => CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
							{
								if (dialogUpload != null && dialogUpload.IsShowing)
								{
									dialogUpload.SetMessage(status.status);
									// Progress is a fraction scaled to the 0–100 Max; for example,
									// 0.429 becomes 42 because the int cast truncates.
									dialogUpload.Progress = (int)(status.progress * 100);
                                    if(dialogUpload.IsShowing)
                                    {
								        // Buttons exist only after the dialog is shown, hence the
								        // IsShowing guard; Invisible hides the button but keeps
								        // its space.
								        var btn = dialogUpload.GetButton((int)DialogButtonType.Negative);
								        btn.Text = status.buttonText;
								        btn.Visibility = status.buttonHidden ? Android.Views.ViewStates.Invisible : Android.Views.ViewStates.Visible;
                                    }
								}
							}
					));


			subscription.Add(internalDisposable);

			return subscription;
		}


	}
}
