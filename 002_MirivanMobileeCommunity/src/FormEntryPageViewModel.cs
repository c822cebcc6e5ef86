/*
 * Drives a screen for filling in and submitting one form. The constructor wires the commands.
 * LoadForm fetches the form by id through the forms service, then builds the description, header
 * and footer images, attachment buttons and field entry view models from it. SendForm validates
 * every entry, records the first invalid index and, only when all are valid, submits the
 * coordinate, the field answers merged with hidden fields, and the attachment paths, reporting
 * progress to a progress view model. Loading and sending share one CancellationTokenSource, and
 * each new start cancels the previous one. Media buttons add files to the attachments view model,
 * whose changes drive the "see attachments" text and command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Windows.Input;
using System.IO;
using System.Collections.Specialized;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Media;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
    public class FormEntryPageViewModel : AnalyticsViewModel
    {
        /// <summary>
        /// Translation keys passed to Translate(). The first two are status texts shown while a
        /// load or a send runs, and the last two are the success messages for online and offline
        /// sends.
        /// </summary>
        private const string FormLoadingText = "form_loading";
        private const string FormSubmittingText = "form_submitting";
        private const string FormSent = "form_sent";
        private const string FormSaved = "form_saved";

        private string _formId;
        private Form _form;
        private Domain.Forms.IForms _forms;
        private LoadingViewModel _loadingVM;
        private ICVGeolocator _geolocator;
        private ICVGeocoder _geocoder;
        private LocationViewModel _locationViewModel;
        private ProgressViewModel _progressVM;
        private IECommunityRouter _router;
        private bool _submitButtonEnabled;
        private bool _showFormSubmittingProgress;
        private bool _sendSuccessful;
        private string _description;
        private LocalizedTriggerableImageViewModel _headerImage;
        private string _seeAttachmentsButtonText;
        private ButtonViewModel[] _attachmentButtons;
        private FormFieldEntryViewModel[] _fieldEntries;
        /// <summary>
        /// -1 means no entry was found invalid, either because validation has not run yet or
        /// because every entry passed.
        /// </summary>
        private int _firstInvalidFieldEntryIndex;
        private LocalizedTriggerableImageViewModel _footerImage;
        /// <summary>
        /// Shared by loading and sending, and null when nothing is in flight. The cancel-send
        /// command uses that null to decide between cancelling and sending again.
        /// </summary>
        private CancellationTokenSource _cts;
        private FormAttachmentsViewModel _attachmentsViewModel;
        /// <summary>
        /// Extra answers supplied by the caller. They are URL-decoded and added to the submitted
        /// fields only for keys that no visible entry already answered.
        /// </summary>
        private NameValueCollection _hiddenFields;
        /// <summary>
        /// Forwarded to SendResponse, and it switches the success message from the sent text to the
        /// saved text.
        /// </summary>
        private bool _isOffline;
        private string _titleField;

        /// <summary>
        /// formId must not be null. forms and router fall back to DI and throw if neither gives an
        /// instance. geolocator and geocoder may stay null and are only used if the form enables
        /// geolocation. The attachments view model is created before SetupCommands because the
        /// see-attachments command observes its collection.
        /// </summary>
        public FormEntryPageViewModel(string formId, bool isOffline, string titleField, NameValueCollection hiddenFields = null, Domain.Forms.IForms forms = null, ICVGeolocator geolocator = null, ICVGeocoder geocoder = null, IECommunityRouter router = null)
        {
            _formId = Assert.ThrowIfNull(formId, "formId");
            _forms = forms ?? Assert.ThrowIfNull(DI.GetService<Domain.Forms.IForms>(), "forms");
            _hiddenFields = hiddenFields;
            _loadingVM = new LoadingViewModel();
            _progressVM = new ProgressViewModel();
            _attachmentsViewModel = new FormAttachmentsViewModel();
            _attachmentsViewModel.AnalyticsTitle = AnalyticsEvents.Screens.FormAttachmentsSummaryWithFormId(formId);
            _isOffline = isOffline;
            _titleField = titleField;
            // Set through the property so bindings start from the "no invalid entry" state.
            FirstInvalidFieldEntryIndex = -1; 
            _geolocator = geolocator;
            _geocoder = geocoder;
            _router = router ?? Assert.ThrowIfNull(DI.GetService<IECommunityRouter>(), "router");

            SetupCommands();
            SetupSeeAttachmentsButtonText();
            SetupSubmitButtonEnabledObservation();
        }

        #region Properties

        // States

        public ILoadingViewModel LoadingStatus { get { return _loadingVM; } }

        public IProgressViewModel FormSubmittingStatus { get { return _progressVM; } }

        // General

        public bool ShowFormSubmittingProgress
        {
            get { return _showFormSubmittingProgress; }
            private set { this.RaiseAndSetIfChanged(ref _showFormSubmittingProgress, value); }
        }

        /// <summary>
        /// Bound in SetupSubmitButtonEnabledObservation and never set directly elsewhere.
        /// </summary>
        public bool SubmitButtonEnabled
        {
            get { return _submitButtonEnabled; }
            private set { this.RaiseAndSetIfChanged(ref _submitButtonEnabled, value); }
        }

        /// <summary>
        /// Set from the progress stream: true on a successful progress value, false on a failed
        /// value or an exception.
        /// </summary>
        public bool SendSuccessful
        {
            get { return _sendSuccessful; }
            private set { this.RaiseAndSetIfChanged(ref _sendSuccessful, value); }
        }

        // Form

        public LocalizedTriggerableImageViewModel HeaderImageViewModel
        {
            get { return _headerImage; }
            private set { this.RaiseAndSetIfChanged(ref _headerImage, value); }
        }

        public string Description
        {
            get { return _description; }
            private set { this.RaiseAndSetIfChanged(ref _description, value); }
        }

        public string SeeAttachmentsButtonText
        {
            get { return _seeAttachmentsButtonText; }
            private set { this.RaiseAndSetIfChanged(ref _seeAttachmentsButtonText, value); }
        }

        public ButtonViewModel[] AttachmentButtons
        {
            get { return _attachmentButtons; }
            private set { this.RaiseAndSetIfChanged(ref _attachmentButtons, value); }
        }

        public FormFieldEntryViewModel[] FieldEntries
        {
            get { return _fieldEntries; }
            private set { this.RaiseAndSetIfChanged(ref _fieldEntries, value); }
        }

        /// <summary>
        /// An index into FieldEntries, not into form.Fields, because entries whose factory returns
        /// null are dropped.
        /// </summary>
        public int FirstInvalidFieldEntryIndex
        {
            get { return _firstInvalidFieldEntryIndex; }
            private set { this.RaiseAndSetIfChanged(ref _firstInvalidFieldEntryIndex, value); }
        }

        public LocalizedTriggerableImageViewModel FooterImageViewModel
        {
            get { return _footerImage; }
            private set { this.RaiseAndSetIfChanged(ref _footerImage, value); }
        }

        public FormAttachmentsViewModel AttachmentsViewModel
        {
            get { return _attachmentsViewModel; }
            private set { this.RaiseAndSetIfChanged(ref _attachmentsViewModel, value); }
        }
        #endregion

        #region Commands

        // Data loading

        public ICommand LoadForm { get; private set; }

        public ICommand CancelFormLoading { get; private set; }

        public ICommand SendForm { get; private set; }

        // Entries

        public ReactiveCommand<object> SeeAttachments { get; private set; }

        public LocationViewModel LocationViewModel
        {
            get { return _locationViewModel; }
            private set { this.RaiseAndSetIfChanged(ref _locationViewModel, value); }
        }

        #endregion

        /// <summary>
        /// Null until a load succeeds. While it is null, LoadForm is allowed to run, the loading
        /// status stays visible and submit stays disabled.
        /// </summary>
        private Form Form
        {
            get { return _form; }
            set { this.RaiseAndSetIfChanged(ref _form, value); }
        }

        #region Commands setup

        private void SetupCommands()
        {
            SetupLoadFormCommand();
            SetupCancelFormLoadingCommand();
            SetupSendFormCommand();
            SetupSeeAttachmentsCommand();
        }

        private void SetupLoadFormCommand()
        {
            // Once a form is set, this turns false, so a successful load cannot be repeated.
            var canLoadForm = this.WhenAnyValue(self => self.Form).Select(form => form == null);
            var loadForm = ReactiveCommand.CreateAsyncObservable(canLoadForm, arg =>
            {
                // arg is the options object passed by StartLoadingDataHandler, or null when
                // retried from the error dialog. Only RefreshDelay is used below.
                var options = LoadingViewModelLoadDataOptions.FromObjectElseDefault(arg);

                // Cancels any load or send still holding the shared token before a new token
                // replaces it.
                CancelIfNeeded();

                _loadingVM.ShowStatus = true;
                _loadingVM.ShowLoader = true;
                _loadingVM.StatusText = FormLoadingText.Translate();

                _cts = new CancellationTokenSource();

                return _forms.GetWithId(_formId, options.RefreshDelay, ct: _cts.Token);
            });

            RegisterDisposable(loadForm);

            // Form is assigned before the builders run, so canLoadForm and the status binding
            // react first. The builders then read the same instance.
            RegisterDisposable(loadForm.Subscribe(form =>
            {
                Form = form;

                SetupImagesAndDescription(Form);
                SetupButtons(Form);
                SetupEntries(Form);
            }));

            // Hides the loader and status, then asks the user to cancel or retry. Cancel navigates
            // back, and retry re-executes the command with a null argument, so default options are
            // used.
            RegisterDisposable(loadForm.ThrownExceptions.Subscribe(ex =>
            {
                _loadingVM.StatusText = ex.Message;
                _loadingVM.ShowLoader = false;
                _loadingVM.ShowStatus = false;

                UserError.Throw(new UserError("", ex.Message, new[]
                {
                    new RecoveryCommand("cancel".Translate()) { IsCancel = true, RecoveryResult = RecoveryOptionResult.CancelOperation },
                    new RecoveryCommand("retry".Translate()) { IsCancel = true, RecoveryResult = RecoveryOptionResult.RetryOperation },
                }))
                    .Subscribe(result =>
                    {
                        switch (result)
                        {
                            case RecoveryOptionResult.CancelOperation:
                                _router.GoBack(NavigationContext.Default);
                                break;

                            case RecoveryOptionResult.RetryOperation:
                                loadForm.Execute(null);
                                break;
                        }
                    });
            }));

            // These bindings keep overriding the manual settings made inside the command. The
            // loader follows IsExecuting, the status stays shown while Form is null, and the text
            // resets to the loading key each time execution starts.
            RegisterDisposable(loadForm.IsExecuting.BindTo(_loadingVM, vm => vm.ShowLoader));
            RegisterDisposable(this.WhenAnyValue(self => self.Form).Select(f => f == null).BindTo(_loadingVM, vm => vm.ShowStatus));
            RegisterDisposable(loadForm.IsExecuting.WhereTrue().Select(_ => FormLoadingText.Translate()).BindTo(_loadingVM, vm => vm.StatusText));

            LoadForm = loadForm;

            // Lets the loading view start a load without knowing about this view model's commands.
            _loadingVM.StartLoadingDataHandler = (options) =>
            {
                LoadForm.Execute(options);
            };
        }

        /// <summary>
        /// Cancelling uses the shared token, so it also cancels a send if one currently holds it.
        /// </summary>
        private void SetupCancelFormLoadingCommand()
        {
            var cancelFormLoadingCommand = ReactiveCommand.Create();

            RegisterDisposable(cancelFormLoadingCommand);

            RegisterDisposable(cancelFormLoadingCommand.Subscribe(_ =>
            {
                CancelIfNeeded();
            }));

            CancelFormLoading = cancelFormLoadingCommand;

            // Lets the loading view cancel through the same command.
            _loadingVM.CancelDataLoadingHandler = () =>
            {
                CancelFormLoading.Execute(null);
            };
        }

        private void SetupSendFormCommand()
        {
            // Each run resets the progress view model to 0 with a visible cancel button and an
            // empty status before the validation and send chain starts.
            var sendForm = ReactiveCommand.CreateAsyncObservable(_ =>
            {
                _progressVM.Progress = 0;
                _progressVM.ProgressButtonHidden = false;
                _progressVM.ProgressButtonText = "cancel".Translate();
                _progressVM.ProgressStatus = "";

                return SendFormObservable();
            });

            RegisterDisposable(sendForm);

            // Copies each progress value. On success the status is the saved text when offline, or
            // else the sent text followed by the server's description on a new line.
            RegisterDisposable(sendForm.Subscribe((progress) =>
            {
                _progressVM.Progress = progress.Progress;

                if (progress.IsSuccess)
                {
                    var completionStatus = FormSent.Translate() + "\n" + progress.StatusLocalizedDescription;

                    _progressVM.ProgressStatus = ((_isOffline)? FormSaved.Translate() : completionStatus);
                    SendSuccessful = true;
                }
                else
                {
                    _progressVM.ProgressStatus = progress.StatusLocalizedDescription;
                    SendSuccessful = false;
                }
            }));

            // After a success, the progress button becomes "done" and its command is replaced by a
            // fresh go-back command, so the cancel-or-resend command no longer receives presses.
            RegisterDisposable(sendForm.Where(p => p.IsSuccess)
                .Subscribe(_ =>
                {
                    _progressVM.ProgressButtonText = "done".Translate();
                    _progressVM.ProgressStartOrCancelCommand = CreateGoBackCommand();

                    SendSuccessful = true;
                }));

            // On failure, the button reads retry and the token is cancelled and cleared. The next
            // press of the progress button then finds _cts null and sends again. The exception
            // message is logged and shown as the status.
            RegisterDisposable(
                sendForm.ThrownExceptions
                    .Do(_ =>
                    {
                        _progressVM.ProgressButtonText = "retry".Translate();
                        SendSuccessful = false;
                        _progressVM.ProgressButtonHidden = false;
                        CancelIfNeeded();
                    })
                    .Select((Exception ex) => ex.Message)
                    .CVLogIt(CVLogLevel.Error)
                    .BindTo(_progressVM, vm => vm.ProgressStatus)
            );

            // While a send runs, the status shows the submitting text until a progress value
            // replaces it.
            RegisterDisposable(sendForm.IsExecuting.WhereTrue().Select(_ => FormSubmittingText.Translate())
                .BindTo(_progressVM, vm => vm.ProgressStatus));

            // Emits only after the send has produced at least one progress value. Example: not
            // executing and the last value failed gives hidden = true. While executing, or after a
            // success, the button is shown.
            RegisterDisposable(Observable
                .CombineLatest(
                    sendForm.IsExecuting,
                    sendForm,
                    (executing, sending) => !executing && !sending.IsSuccess)
                .BindTo(_progressVM, vm => vm.ProgressButtonHidden)
            );

            SendForm = sendForm;

            // Pressed from the progress view. With a live token it cancels the running request,
            // and otherwise it starts SendForm again.
            var cancelSendFormCommand = ReactiveCommand.Create();

            RegisterDisposable(cancelSendFormCommand);

            RegisterDisposable(cancelSendFormCommand.Subscribe(_ =>
            {
                if (_cts != null)
                {
                    CancelIfNeeded();
                }
                // We must be in case where sendform is successful and user can click on re-send
                else
                {
                    sendForm.Execute(null);
                }

            }));

            _progressVM.ProgressStartOrCancelCommand = cancelSendFormCommand;
        }

        /// <summary>
        /// A new command is built for each success and registered for disposal with the view model.
        /// It navigates back with animation.
        /// </summary>
        private ICommand CreateGoBackCommand()
        {
            var command = ReactiveCommand.Create();

            RegisterDisposable(command);

            RegisterDisposable(command.Subscribe(__ =>
            {
                _router.GoBack(NavigationContext.Default.SetAnimated(true));
            }));

            return command;
        }

        /// <summary>
        /// Example: form loaded and no progress shown gives enabled. ShowFormSubmittingProgress is
        /// set to true in SendFormObservable and is not reset in this class, so after a submission
        /// passes validation the button stays disabled.
        /// </summary>
        private void SetupSubmitButtonEnabledObservation()
        {
            RegisterDisposable(
                Observable
                    .CombineLatest(
                        this.WhenAnyValue(self => self.ShowFormSubmittingProgress),
                        this.WhenAnyValue(self => self.Form),
                        (showFormProgress, form) => !showFormProgress && form != null
                    )
                    .BindTo(this, self => self.SubmitButtonEnabled)
            );
        }

        /// <summary>
        /// Runs when SendForm executes. The previous token is cancelled and a new one is created
        /// before anything is subscribed.
        /// </summary>
        private IObservable<CVWebClientProgressInformation> SendFormObservable()
        {
            CancelIfNeeded();

            _cts = new CancellationTokenSource();

            // The index is set to -1 before the real value so that failing again on the same entry
            // still raises a change. Example: entries valid, invalid, valid give index 1, which is
            // stored and then filtered out, so nothing is sent. Only -1 reaches SelectMany, where
            // the answers and paths are gathered at that moment.
            return ValidateEntries(FieldEntries)
                .Do(_ => FirstInvalidFieldEntryIndex = -1)
                .Do(firstInvalidEntryIndex => FirstInvalidFieldEntryIndex = firstInvalidEntryIndex)
                .Where(firstInvalidEntryIndex => firstInvalidEntryIndex == -1)
                .Do(_ => ShowFormSubmittingProgress = true)
                .SelectMany(_ => _forms.SendResponse(_formId, GetCoordinate(), GetFieldsResponses(), GetAttachmentsFilePaths(), _isOffline, _titleField, ct: _cts.Token));
        }


        #endregion

        #region Data Gather

        /// <summary>
        /// Returns a freshly constructed coordinate when geolocation is disabled (LocationViewModel
        /// is null) or no location has been obtained yet.
        /// </summary>
        private CVLocationCoordinate2D GetCoordinate()
        {
            var coordinate = new CVLocationCoordinate2D();

            if (LocationViewModel != null && LocationViewModel.Location != null)
            {
                coordinate = LocationViewModel.Location.Coordinate;
            }

            return coordinate;
        }

        private Dictionary<string, string> GetFieldsResponses()
        {
            // Only editable entries are submitted. ToDictionary throws if two entries report the
            // same key.
            var fieldsResponses = FieldEntries.Where(entry => entry.IsEditable())
                .Select(entry => entry.Value())
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            // A visible answer wins over a hidden field with the same key. Example: hidden "a" =
            // "x%20y" with no entry for "a" adds "a" = "x y".
            if (_hiddenFields != null)
            {
                foreach (var key in _hiddenFields.Keys)
                {
                    if (!fieldsResponses.ContainsKey(key.ToString()))
                    {
                        string unencodedValue = System.Web.HttpUtility.UrlDecode(_hiddenFields.Get(key.ToString()));
                        fieldsResponses.Add(key.ToString(), unencodedValue);
                    }
                }
            }

            return fieldsResponses;
        }

        private IReadOnlyList<string> GetAttachmentsFilePaths()
        {
            // Paths are taken in the attachment collection's order at send time.
            return AttachmentsViewModel.Attachments.Select(vm => vm.FilePath).ToList();
        }

        #endregion

        #region Attachment commands

        private void SetupSeeAttachmentsCommand()
        {
            // StartWith(0) makes the command start disabled before the collection reports any
            // count change.
            var canSeeAttachments = AttachmentsViewModel.Attachments.CountChanged.StartWith(0).Select(count => count > 0);

            var seeAttachments = ReactiveCommand.Create(canSeeAttachments);

            RegisterDisposable(seeAttachments);

            // Rechecks the count at execution time, so a command executed with no attachments does
            // nothing.
            RegisterDisposable(seeAttachments.Where(_ => AttachmentsViewModel.Attachments.Count > 0).Subscribe(_ =>
            {
                _router.NavigateToFormAttachments(AttachmentsViewModel, NavigationContext.Default);
            }));

            SeeAttachments = seeAttachments;
        }

        /// <summary>
        /// Cancel runs before Dispose so that the pending operation sees cancellation. Setting the
        /// field to null makes repeat calls no-ops and tells the cancel-send command that nothing
        /// is running.
        /// </summary>
        private void CancelIfNeeded()
        {
            if (_cts != null)
            {
                _cts.Cancel();
                _cts.Dispose();
                _cts = null;
            }
        }
        #endregion

        #region Form

        private void SetupImagesAndDescription(Form form)
        {
            // A missing description becomes an empty string rather than null.
            Description = form.Description != null ? form.Description.Translate() : "";
            HeaderImageViewModel = new LocalizedTriggerableImageViewModel(form.HeaderFileFormat);
            FooterImageViewModel = new LocalizedTriggerableImageViewModel(form.FooterFileFormat);
        }

        /// <summary>
        /// Buttons are added in a fixed order: camera, gallery, microphone, geolocation, with one
        /// button per enabled flag. The array is replaced as a whole so the bound view refreshes
        /// once.
        /// </summary>
        private void SetupButtons(Form form)
        {
            var buttons = new List<ButtonViewModel>();

            if (form.CameraEnabled)
            {
                buttons.Add(
                    new ButtonViewModel("form.camera_button_title".Translate(),
                    form.AttachmentCameraFileFormat,
                    _ => TakePhoto()));
            }

            if (form.GalleryEnabled)
            {
                buttons.Add(
                    new ButtonViewModel("form.gallery_button_title".Translate(),
                    form.AttachmentGalleryFileFormat,
                    _ => PickPhoto()));
            }

            if (form.MicrophoneEnabled)
            {
                buttons.Add(
                    new ButtonViewModel("form.micro_button_title".Translate(),
                    form.AttachmentMicrophoneFileFormat,
                    _ => RecordAudio()));
            }

            if (form.GeolocationEnabled)
            {
                // The location view model exists only for forms with geolocation. Otherwise
                // GetCoordinate returns the default coordinate.
                SetupLocationViewModel();

                // Trigger location request
                LocationViewModel.LocateUser.Execute(null);

                // The button's subtitle follows LocationDescription as the location request
                // resolves, and tapping it opens the map with the same location view model.
                buttons.Add(
                    new SubtitleButtonViewModel("form.geolocation_button_title".Translate(),
                        form.AttachmentGeolocationFileFormat,
                        _ => _router.NavigateToMapWithLocation(LocationViewModel, NavigationContext.Default),
                        LocationViewModel.WhenAnyValue(lvm => lvm.LocationDescription)
                ));
            }           
              
            AttachmentButtons = buttons.ToArray();
        }

        private void SetupEntries(Form form)
        {
            // Fields for which CreateFromField returns null are dropped, so indices here can
            // differ from form.Fields.
            FieldEntries = form.Fields
                .Select(FormFieldEntryViewModel.CreateFromField)
                .WhereNotNull()
                .ToArray();
        }

        private void SetupSeeAttachmentsButtonText()
        {
            // Set once before any change arrives, because Changed only fires on later
            // modifications.
            SeeAttachmentsButtonText = "form.no_attachment".Translate();

            RegisterDisposable(AttachmentsViewModel.Attachments.Changed.Subscribe(_ =>
            {
                // Example: 0 gives the no-attachment key, 1 gives the singular key formatted with
                // 1, and 3 gives the plural key formatted with 3.
                var count = AttachmentsViewModel.Attachments.Count;

                if (count == 0)
                {
                    SeeAttachmentsButtonText = "form.no_attachment".Translate();
                }
                else if (count == 1)
                {
                    SeeAttachmentsButtonText = string.Format("form.attachment_{0}".Translate(), count);
                }
                else
                {
                    SeeAttachmentsButtonText = string.Format("form.attachments_{0}".Translate(), count);
                }
            }));
        }

        /// <summary>
        /// Validation runs at subscription, not at call time. It emits exactly one index and
        /// completes.
        /// </summary>
        private IObservable<int> ValidateEntries(FormFieldEntryViewModel[] entries)
        {
            return Observable.Create<int>((obs) =>
            {
                // Every entry is validated, not just up to the first failure, so each entry can
                // show its own state.
                entries.ForEach(e => e.Validate());

                // Array.FindIndex returns -1 when all entries are valid.
                var index = Array.FindIndex(entries, entry => !entry.IsValid);

                obs.OnNext(index);
                obs.OnCompleted();

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// The picked photo is copied into the app's temporary directory under a fresh GUID name
        /// that keeps its original extension, so picking it again never collides with an earlier copy.
        /// </summary>
        private async void PickPhoto()
        {
            try
            {
                var mediaFile = await CVMediaPicker.GetMediaPicker().PickPhotoAsync();
                var dest = Path.Combine(MobileDirectory.AppTemporaryDirectory, Guid.NewGuid() + Path.GetExtension(mediaFile.Path));

                // The copy is made so the attachment refers to a file the app owns.
                System.IO.File.Copy(mediaFile.Path, dest);

                // The temporary copy is registered, not the picker's original path.
                AttachmentsViewModel.AddAttachment(dest, FormAttachmentType.Photo);
            }
            catch (TaskCanceledException)
            {
                // Thrown when user cancels out. No need to throw
            }
            catch (Exception e)
            {
                UserError.Throw(new CVHumanException(e).ToUserError());
            }
        }

        /// <summary>
        /// The photo is taken with the rear camera and saved under "tmp" with a GUID .jpg name. The
        /// picker's returned path is attached directly, without copying.
        /// </summary>
        private async void TakePhoto()
        {
            try
            {
                var options = new StoreCameraMediaOptions();
                options.DefaultCamera = CameraDevice.Rear;
                options.Directory = "tmp";
                options.Name = Guid.NewGuid() + ".jpg";

                var mediaFile = await CVMediaPicker.GetMediaPicker().TakePhotoAsync(options);

                AttachmentsViewModel.AddAttachment(mediaFile.Path, FormAttachmentType.Photo);
            }
            catch (TaskCanceledException)
            {
                // Thrown when user cancels out. No need to throw
            }
            catch (Exception e)
            {
                // Any other failure is shown to the user as an error instead of propagating from
                // this async void method.
                UserError.Throw(new CVHumanException(e).ToUserError());
            }
        }

        /// <summary>
        /// The recording is limited to two minutes. Remaining time is displayed in minutes:seconds,
        /// and the file is attached as a sound.
        /// </summary>
        private async void RecordAudio()
        {
            try
            {
                var mediaFile = await CVMediaPicker.GetMediaPicker()
                    .RecordAudioAsync(new AudioRecordMediaOptions()
                    {
                        MaxDuration = TimeSpan.FromMinutes(2),
                        TimeRemainingTitle = "Time Remaining".Translate(),
                        TimeDisplayFormat = "mm\\:ss",
                        RecordFinishedTitle = "Record Done".Translate(),
                        CancelButtonTitle = "cancel".Translate(),
                        ValidateButtonTitle = "done".Translate()
                    });

                AttachmentsViewModel.AddAttachment(mediaFile.Path, FormAttachmentType.Sound);
            }
            catch (TaskCanceledException) {/* User canceled */}
            catch (Exception ex)
            {
                // As with photos, errors go to the user rather than escaping the async void
                // method.
                UserError.Throw(new CVHumanException(ex).ToUserError());
            }
        }

        /// <summary>
        /// Uses the geolocator and geocoder given to the constructor, which may be null.
        /// </summary>
        private void SetupLocationViewModel()
        {
            LocationViewModel = new LocationViewModel(_geolocator, _geocoder);
        }

        #endregion
    }
}
