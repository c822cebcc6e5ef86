/*
 * Shows one form page as a two-column grid and lets the user submit it, with one progress dialog
 * for loading and another for upload progress. OnCreate starts the form load and builds both
 * dialogs. OnCreateView sets up the grid and item click listener and then calls SetupBindings.
 * Each non-null FieldEntries value builds a new adapter and span-size lookup, so _adapter stays
 * null until the first form arrives. The send action runs SendForm, and grid clicks are routed by
 * view type to an attachment button or to the attachments viewer.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using Java.IO;
using ReactiveUI;
using LinearLayout = Android.Widget.LinearLayout;
using RecyclerView = Android.Support.V7.Widget.RecyclerView;
using Android.Graphics.Drawables;
using i18nNet;
using System.Reactive.Linq;
using System.Reactive;

namespace Mirivan.Mobile.eCommunity
{
    public class FormEntryPageFragment : BaseFragment, IViewFor<FormEntryPageViewModel>, RecyclerViewItemClickSupport.IOnItemClickListener
    {
        Android.App.ProgressDialog _dialogDownload;
        Android.App.ProgressDialog _dialogUpload;

        RecyclerView _recyclerView;
        FormEntryPageAdapter _adapter;
        GridLayoutManager _gridLayoutManager;

        /// <summary>
        /// Makes sure the click handler is added to the upload dialog's negative button at most
        /// once, however often the dialog is shown.
        /// </summary>
        bool _uploadDialogButtonSet;

        public static FormEntryPageFragment NewInstance(FormEntryPageViewModel vm)
        {
            return new FormEntryPageFragment { ViewModel = vm };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The load starts before any view exists; the LoadingStatus binding in SetupBindings
            // then shows or hides the download dialog.
            ViewModel.LoadForm.Execute(null);

            // Loader dialog (download)
            _dialogDownload = CVProgressDialog.CreateProgressDialog(Activity);
            // Back and outside touches do not close it; only its Cancel button can, which runs
            // CancelFormLoading.
            _dialogDownload.SetCancelable(false);
            _dialogDownload.SetButton((int)DialogButtonType.Negative, "cancel".Translate(), new EventHandler<DialogClickEventArgs>((sender, args) =>
            {
                ViewModel.CancelFormLoading.Execute(null);
            }));

            // Progress dialog (upload)
            _dialogUpload = CVProgressDialog.CreateProgressDialog(Activity);
            _dialogUpload.SetCancelable(false);
            // A maximum of 100 matches the scaling below, where a fraction from 0 to 1 is
            // multiplied by 100.
            _dialogUpload.Max = 100;
            _dialogUpload.Indeterminate = false;
            _dialogUpload.SetProgressStyle(Android.App.ProgressDialogStyle.Horizontal);
            _dialogUpload.SetButton((int)DialogButtonType.Negative, "cancel".Translate(), default(Android.Content.IDialogInterfaceOnClickListener));
            // we are using it as a button
            // default behavior get closed when we touch the button
            // the button is first hidden then we show it and set the click behavior when the asking for closing is end

            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.fragment_form_entry_page, container, false);

            _recyclerView = v.FindViewById<RecyclerView>(Resource.Id.recyclerview);
            // Clicks on grid items come back to this fragment through OnItemClickAtIndex.
            RecyclerViewItemClickSupport.AddOnItemClickListener(_recyclerView, this);

            // Two columns; each item's span comes from the FormEntryPageSpanSizeLookup set when an
            // adapter is built.
            _gridLayoutManager = new GridLayoutManager(Activity, 2);
            _recyclerView.SetLayoutManager(_gridLayoutManager);

            v.SetBackgroundColor(Color.White);

            // Bindings start here rather than in OnCreate because their subscribers use
            // _recyclerView and _gridLayoutManager.
            SetupBindings();

            return v;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The item has an empty title, so only the send icon shows, always in the action bar.
            IMenuItem sendItem = menu.Add("");
            sendItem.SetIcon(ActionBarIcon.Create(
                Resource.Drawable.ic_send_white_48dp
            ));
            sendItem.SetShowAsAction(ShowAsAction.Always);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// No item id is checked: every options item routed here runs SendForm and then redraws the
        /// grid if an adapter exists.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            ViewModel.SendForm.Execute(null);

            _adapter?.NotifyDataSetChanged();

            return base.OnOptionsItemSelected(item);
        }

        void SetupBindings()
        {
            // Each non-null FieldEntries value replaces the adapter and the span lookup completely
            // instead of updating the old adapter.
            RegisterDisposable(
                ViewModel.WhenAnyValue(vm => vm.FieldEntries)
                    .WhereNotNull()
                    .Subscribe(x =>
                {
                    CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                    {
                        _adapter = new FormEntryPageAdapter(ViewModel);
                        _gridLayoutManager.SetSpanSizeLookup(new FormEntryPageSpanSizeLookup(ViewModel, _adapter));
                        _recyclerView.SetAdapter(_adapter);
                    });
                })
            );

            RegisterDisposable(
                ViewModel.WhenAnyValue(vm => vm.LoadingStatus.ShowStatus, vm => vm.LoadingStatus.ShowLoader, (_, __) => ViewModel.LoadingStatus)
                    .Subscribe(status =>
                    {
                        CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                        {
                            _dialogDownload.SetMessage(status.StatusText);
                            if (status.ShowLoader || status.ShowStatus)
                            {
                                _dialogDownload.Show();
                            }
                            else
                            {
                                _dialogDownload.Hide();
                            }
                        });
                    })
            );

            RegisterDisposable(
                ViewModel.WhenAnyValue(vm => vm.SeeAttachmentsButtonText)
                    .Subscribe(text =>
                    {
                        // A redraw is needed only once an adapter exists; the null check runs
                        // before the work is sent to the UI thread.
                        if (_adapter != null)
                        {
                            CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                            {
                                _adapter.NotifyDataSetChanged();
                            });
                        }
                    })
            );

            RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.ShowFormSubmittingProgress).Subscribe(show =>
            {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                {
                    if (show)
                    {
                        _dialogUpload.Show();

                        // The same dialog instance is reused, so a handler added on the first show
                        // stays attached and the flag blocks duplicates.
                        if (!_uploadDialogButtonSet)
                        {
                            _uploadDialogButtonSet = true;
                            _dialogUpload.GetButton((int)DialogButtonType.Negative).Click += (sender, args) =>
                            {
                                ViewModel.FormSubmittingStatus.ProgressStartOrCancelCommand.Execute(null);
                            };
                        }
                    }
                    else
                    {
                        _dialogUpload.Hide();
                    }
                });
            }));

            // CombineLatest emits only after all four observables have produced a value, then
            // again on any change, carrying the latest of each.
            Observable.CombineLatest(
                ViewModel.FormSubmittingStatus.ProgressButtonHiddenObs,
                ViewModel.FormSubmittingStatus.ProgressButtonTextObs,
                ViewModel.FormSubmittingStatus.ProgressObs,
                ViewModel.FormSubmittingStatus.ProgressStatusObs,
                (buttonHidden, buttonText, progress, status) => new
                {
                    buttonHidden = buttonHidden,
                    buttonText = buttonText,
                    progress = progress,
                    status = status
                }).Subscribe(status =>
            {
                CVUIThreadDispatcher.SharedDispatcher.Invoke(() =>
                {
                    _dialogUpload.SetMessage(status.status);
                    // Scales the fraction to the dialog's 0–100 range by truncation, e.g. 0.42
                    // gives 42 and 0.999 gives 99.
                    _dialogUpload.Progress = (int)(status.progress * 100f);

                    // Button text and visibility are applied only while the dialog is showing;
                    // Invisible keeps the button's space in the layout.
                    if (_dialogUpload.IsShowing)
                    {
                        var button = _dialogUpload.GetButton((int)DialogButtonType.Negative);
                        button.Text = status.buttonText;
                        button.Visibility = status.buttonHidden ? ViewStates.Invisible : ViewStates.Visible;
                    }
                });
            });
        }

        #region IViewFor implementation

        FormEntryPageViewModel _ViewModel;

        public FormEntryPageViewModel ViewModel
        {
            get { return _ViewModel; }
            set { _ViewModel = value; }
        }

        object IViewFor.ViewModel
        {
            get { return _ViewModel; }
            set { _ViewModel = (FormEntryPageViewModel)value; }
        }

        #endregion

        #region IOnItemClickListener implementation

        /// <summary>
        /// The index is the adapter position; for attachment buttons it is mapped to an index in
        /// AttachmentButtons, and other view types do nothing.
        /// </summary>
        public void OnItemClickAtIndex(int index)
        {
            #region Temporary workaround

            // let's get the type of the currently selected cell based on its index
            int type = _adapter.GetItemViewType(index);

            // if it is an attachment button
            if (type == 4)
            {
                // let's call the clickable function
                ViewModel.AttachmentButtons[_adapter.GetAttachmentButtonPositionWithAbsolutePosition(index)].Push.Execute(null);
            }
            else
            {
                // if it is an "see attachments" button
                if (type == 3)
                {
                    // let's call the clickable function
                    ViewModel.SeeAttachments.Execute(null);
                }
            }
            #endregion
        }
        #endregion
    }
}
