/*
 * Drives the incident report screen: contact details, comment, attachments, voice recordings and a
 * located position are kept in reactive properties, then validated and sent through the tour
 * client as one incident. The constructor resolves services and wires each concern in its own
 * Setup method, and every subscription is registered as a disposable so it lives as long as the
 * view model. ReportCommand and CancelReportingCommand share one CancellationTokenSource, which
 * also tells the error pipeline whether a failure came from the user cancelling. Upload progress
 * and status text feed both the bound properties and the IProgressViewModel observables.
 */
using System;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using ReactiveUI.Legacy;
using System.Reactive;
using System.Reactive.Linq;
using i18nNet;
using System.Windows.Input;
using System.Threading;
using System.Reactive.Disposables;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using ReactiveCommand = ReactiveUI.Legacy.ReactiveCommand;

namespace Mirivan.Mobile.eCommunity
{
	public partial class IncidentReportViewModel: BaseViewModel, IProgressViewModel
	{
		string _source;

		public string Source {
			get { return _source; }
			set { this.RaiseAndSetIfChanged(ref this._source, value); }
		}

		string _email;

		public string Email {
			get { return _email; }
			set { this.RaiseAndSetIfChanged(ref this._email, value); }
		}

		string _phone;

		public string Phone {
			get { return _phone; }
			set { this.RaiseAndSetIfChanged(ref this._phone, value); }
		}

		string _firstname;

		public string Firstname {
			get { return _firstname; }
			set { this.RaiseAndSetIfChanged(ref this._firstname, value); }
		}

		string _lastname;

		public string Lastname {
			get { return _lastname; }
			set { this.RaiseAndSetIfChanged(ref this._lastname, value); }
		}

		string _nickname;

		public string Nickname {
			get { return _nickname; }
			set { this.RaiseAndSetIfChanged(ref this._nickname, value); }
		}

		Dictionary<string,object> _metaData;

		public Dictionary<string,object> MetaData {
			get { return _metaData; }
			set { this.RaiseAndSetIfChanged(ref this._metaData, value); }
		}

		string _comment;

		public string Comment {
			get { return _comment; }
			set { this.RaiseAndSetIfChanged(ref this._comment, value); }
		}

		bool _hasComment;

		public bool HasComment {
			get { return _hasComment; }
			// Derived in SetupComment from Comment; a comment of only spaces counts as no comment.
			protected set { this.RaiseAndSetIfChanged(ref this._hasComment, value); }
		}

		string _commentPlaceholder;

		public string CommentPlaceholder {
			get { return _commentPlaceholder; }
			protected set { this.RaiseAndSetIfChanged(ref this._commentPlaceholder, value); }
		}

		string _commentShort;

		public string CommentShort {
			get { return _commentShort; }
			// Either the comment itself or, when HasComment is false, the placeholder text.
			protected set { this.RaiseAndSetIfChanged(ref this._commentShort, value); }
		}

		string _attachmentsDescription;

		public string AttachmentsDescription {
			get { return _attachmentsDescription; }
			protected set { this.RaiseAndSetIfChanged(ref this._attachmentsDescription, value); }
		}

		bool _hasAttachments;

		public bool HasAttachments {
			get { return _hasAttachments; }
			protected set { this.RaiseAndSetIfChanged(ref this._hasAttachments, value); }
		}

		ReactiveList<IncidentAttachmentViewModel> _attachments;

		public ReactiveList<IncidentAttachmentViewModel> Attachments {
			get { return _attachments; }
			protected set { this.RaiseAndSetIfChanged(ref _attachments, value); }
		}

		public AudioRecordViewModel VoiceMessageVM { get; protected set; }

		float _reportProgress;

		public float ReportProgress {
			get { return _reportProgress; }
			protected set { this.RaiseAndSetIfChanged(ref _reportProgress, value); }
		}

		string _statusText;

		public string StatusText {
			get { return _statusText; }
			protected set { this.RaiseAndSetIfChanged(ref this._statusText, value); }
		}

		bool _isReporting;

		public bool IsReporting {
			get { return _isReporting; }
			protected set { this.RaiseAndSetIfChanged(ref this._isReporting, value); }
		}

		bool _reportSucceeded;

		public bool ReportSucceeded {
			get { return _reportSucceeded; }
			protected set { this.RaiseAndSetIfChanged(ref this._reportSucceeded, value); }
		}

		public ReactiveCommand ReportCommand { get; protected set; }					
		public ReactiveCommand CancelReportingCommand { get; protected set; }

		CVLocation _location;

		public CVLocation Location {
			get { return _location; }
			set { this.RaiseAndSetIfChanged(ref this._location, value); }
		}

		string _locationDescription;

		public string LocationDescription {
			get { return _locationDescription; }
			protected set { this.RaiseAndSetIfChanged(ref this._locationDescription, value); }
		}

		string _locationVerboseDescription;

		public string LocationVerboseDescription {
			get { return _locationVerboseDescription; }
			protected set { this.RaiseAndSetIfChanged(ref this._locationVerboseDescription, value); }
		}

		CVPlacemark _locationPlacemark;

		public CVPlacemark LocationPlacemark {
			get { return _locationPlacemark; }
			protected set { this.RaiseAndSetIfChanged(ref this._locationPlacemark, value); }
		}

		public ReactiveCommand LocateUserCommand { get; protected set; }

		/// <summary>
		/// _cts belongs to the report that is running now and is replaced on each new report;
		/// _geolocationToken is non-null exactly while a location listener is active.
		/// </summary>
		ITourClient _client;
		ICVGeolocator _geolocator;
		ICVGeocoder _geocoder;
		CancellationTokenSource _cts;
		IDisposable _geolocationToken;

		public IncidentReportViewModel (ITourClient client = null, 
                                        ICVGeolocator geolocator = null,
                                        ICVGeocoder geocoder = null,
                                        ICVAudioRecorder audioRecorder = null)
		{
			// Must run first: the check on _geolocator below and SetupAudioRecording both use what
			// it assigns.
			SetupDependencies(client, geolocator, geocoder, audioRecorder);

			// Initialisations
			ReportSucceeded = false;
			IsReporting = false;
			ReportProgress = 0;
			Title = "report_incident".Translate ();
			CommentPlaceholder = "report_incident_comment_placeholder".Translate ();
			// Created before the Setup calls because SetupAttachments and SetupAudioRecording
			// subscribe to this list.
			Attachments = new ReactiveList<IncidentAttachmentViewModel> ();

			// With no geolocation the description shows the localized reason at once instead of
			// waiting for a fix.
			if (!_geolocator.IsGeolocationAvailable) {
				var ev = CVHumanException.FromCurrentLocationStatus ();
				LocationDescription = ev.LocalizedDescription;
			}

			SetupReporting ();
			SetupAttachments ();
			SetupComment ();
			SetupLocationMonitoring ();
			SetupAudioRecording ();
		}

		void SetupDependencies(ITourClient client,
            ICVGeolocator geolocator,
            ICVGeocoder geocoder,
			ICVAudioRecorder audioRecorder)
		{
			// An explicit argument takes precedence over the DI container; only when both are null
			// does it throw. The audio recorder is passed on unchecked.
			_client = client ?? DI.GetService<ITourClient>();
			if (_client == null) {
				throw new ArgumentNullException ("client");
			}

			_geolocator = geolocator ?? DI.GetService<ICVGeolocator> ();
			if (_geolocator == null) {
				throw new ArgumentNullException ("geolocator");
			}

			_geocoder = geocoder ?? DI.GetService<ICVGeocoder> ();
			if (_geocoder == null) {
				throw new ArgumentNullException ("geocoder");
			}
			this.VoiceMessageVM = new AudioRecordViewModel(TimeSpan.FromSeconds(121), audioRecorder);
		}

		void SetupReporting()
		{
			ReportCommand = new ReactiveCommand ();
			RegisterDisposable (ReportCommand);
			// Any report still running is cancelled before a new one starts, so at most one upload
			// owns _cts at a time.
			var reportCmdObs = ReportCommand.RegisterAsync<CVWebClientProgressInformation> (_ => {
				if (_cts != null) {
					_cts.Cancel ();
					_cts.Dispose ();
					_cts = null;
				}
				try {
					// Validation throws before IsReporting is set, so a rejected entry never shows
					// the progress state; the exception is returned as a failed observable and
					// reaches ThrownExceptions like a network error.
					var incident = IncidentFromUserData ();
					_cts = new CancellationTokenSource ();
					IsReporting = true;
					ReportSucceeded = false;
					ReportProgress = 0;
					StatusText = "preparing_incident_report".Translate ();
					return _client.ReportIncident (incident, false, _cts.Token);
				} catch (CVHumanException ex) {
					return Observable.Throw<CVWebClientProgressInformation> (ex);
				}
			});

			// Errors are unwrapped from AggregateException, then cancellations are dropped: a
			// TaskCanceledException, or any error while _cts is cancelled, is the user's own
			// cancel and shows no message. Other exceptions are wrapped so each has a localized
			// description.
			var reportExceptionObs = ReportCommand
				.ThrownExceptions
				.FlattenAggregateException ()
				.Do (_ => IsReporting = false) // Not a clean way to do this
				.Where (ex => !(ex is TaskCanceledException))
				.Where (_ => _cts == null || !_cts.IsCancellationRequested)
				.Select (ex => ex is CVHumanException ? (CVHumanException)ex: new CVHumanException (ex));
			// The error is shown as a UserError; if the user picks retry, the whole report runs
			// again, including validation.
			RegisterDisposable ( reportExceptionObs
				.Do (ex => StatusText = ex.LocalizedDescription)
				.SelectMany (ex => UserError.Throw(ex.ToUserError()))
				.Subscribe (result => {
					if (result == RecoveryOptionResult.RetryOperation) {
						ReportCommand.Execute (null);
					}
				}));

			// A progress item with IsFinish ends the report; an Error carried inside it is a
			// server-side failure and is shown as status text without going through the UserError
			// dialog.
			RegisterDisposable ( reportCmdObs.Subscribe (progressInfo => {
				ReportProgress = progressInfo.Progress;
				if (progressInfo.IsFinish) {
					if (progressInfo.Error != null) {
						StatusText = progressInfo.Error.LocalizedDescription;
						ReportSucceeded = false;
					} else {
						StatusText = "incident_report_success".Translate ();
						ReportSucceeded = true;
					}
					IsReporting = false;
				} else {
					StatusText = "incident_report_progress".Translate ();
				}
			}));

			CancelReportingCommand = new ReactiveCommand ();
			RegisterDisposable (CancelReportingCommand);
			// Cancelling only acts while a report owns a live token; the resulting cancellation is
			// then filtered out of the error pipeline above.
			RegisterDisposable ( CancelReportingCommand
			                     .Where (_ => _cts != null && !_cts.IsCancellationRequested)
			                     .Subscribe (_ => _cts.Cancel ()));
		}

		void SetupAttachments()
		{
			// IsEmptyChanged only fires on a change, so HasAttachments keeps its default false
			// until the first attachment is added.
			RegisterDisposable ( Attachments.IsEmptyChanged
				.Select (isEmpty => !isEmpty)
			                    .BindTo (this, self => self.HasAttachments));
			// StartWith(0) sets the description before any attachment is added; the count is cast
			// to uint for Pluralize.
			RegisterDisposable ( Attachments.CountChanged
				.StartWith (0)
				.Select (count => "attachment".Translate().Pluralize ((uint)count, "attachments".Translate ()))
				.BindTo (this, self => self.AttachmentsDescription));
		}

		void SetupComment()
		{
			RegisterDisposable ( this.WhenAnyValue (self => self.Comment)
			           .StartWith ((string)null)
			           .Select (comment => !String.IsNullOrWhiteSpace (comment))
			           .BindTo (this, self => self.HasComment));
			// CommentPlaceholder is read when Comment or HasComment changes, not observed, so a
			// new placeholder shows only after the next edit.
			RegisterDisposable ( this.WhenAnyValue (self => self.HasComment, self => self.Comment, 
			                                       (hasComment, comment) => !hasComment ? CommentPlaceholder: comment)
			           .BindTo (this, self => self.CommentShort));
		}

		/// <summary>
		/// As in LocationViewModel: one listener at a time, ended by the first fix of the last
		/// minute, which becomes Location and is described by its coordinates.
		/// </summary>
		void SetupLocationMonitoring ()
		{
			// The command can execute only while no listener is active; when a fix arrives the
			// token is cleared, which enables it again.
			LocateUserCommand = ReactiveCommand.Create (_ => _geolocationToken == null, _ => {
				LocationDescription = "locating_user".Translate ();
				// Duration makes the age test symmetric: a fix 90 seconds in the past or in the
				// future is skipped, one 30 seconds old is kept.
				_geolocationToken = _geolocator.Listen (0, _geolocator.DesiredAccuracy, false)
					.Where (position => position.Timestamp.Subtract (DateTimeOffset.Now).Duration ().TotalMinutes <= 1)
					.Select (position => CVLocation.FromPosition (position))
					.Subscribe (location => {
						Location = location;
						if (_geolocationToken != null) {
							_geolocationToken.Dispose ();
							_geolocationToken = null;
						}
					}, ex => CVLog.Warning (ex));
			});
			RegisterDisposable (LocateUserCommand);
			RegisterDisposable (this.WhenAnyValue (self => self.Location).WhereNotNull ()
				.Subscribe (location => {
					// Each coordinate has up to three decimals and no trailing zeros, e.g. 46.5194
					// and 6.6323 give "46.519  6.632" with two spaces between them.
					LocationDescription = string.Format ("{0:##.###}  {1:##.###}", location.Latitude, location.Longitude);
					LocationVerboseDescription = LocationDescription;
				}));
		}
		void SetupAudioRecording()
		{
			// Every new recorded file that exists on disk becomes a Sound attachment; Scan numbers
			// them in order, so the first is named with the translated "voice_message" text
			// followed by 1, the next with 2. WhenAnyValue only fires on a change, so the same
			// path set twice in a row is added once.
			RegisterDisposable(VoiceMessageVM.WhenAnyValue(vm => vm.CurrentRecordedFilePath)
			                   .Where(recordPath => recordPath != null)
			                   .Where(recordPath => File.Exists(recordPath))
			                   .Scan(Tuple.Create(0, ""), (Tuple<int, string> acc, string recordPath) => Tuple.Create(acc.Item1 + 1, recordPath))
			                   .Select(tuple => new { Name = $"{"voice_message".Translate()} {tuple.Item1}", Path = tuple.Item2})
			                   .Select(record => new IncidentAttachmentViewModel() { 
					AttachmentType = IncidentAttachmentType.Sound, FilePath = record.Path, Name = record.Name
					})
			                   .Subscribe(attachment => { Attachments.Add(attachment); }));
		}

		Incident IncidentFromUserData ()
		{
			// Runs first so Location is known to be non-null and valid before its coordinates are
			// read.
			ValidateUserEntry ();
			return new Incident () {
				Latitude = Location.Latitude,
				Longitude = Location.Longitude,
				Comment = Comment,
				Source = Source,
				Email = Email,
				Phone = Phone,
				Firstname = Firstname,
				Lastname = Lastname,
				Nickname = Nickname,
				MetaData = MetaData,
				AttachmentsPaths = new List<string> (Attachments.Select (a => a.FilePath))
			};
		}

		/// <summary>
		/// Virtual so a subclass can add rules; each failure is a CVHumanException with a localized
		/// description and recovery suggestion, which ReportCommand turns into a user error.
		/// </summary>
		protected virtual void ValidateUserEntry()
		{
			if (Location == null || !Location.IsValid) {
				throw new CVHumanException (null) {
					LocalizedDescription = "incident_report_no_position_error".Translate (),
					LocalizedRecoverySuggestion = "incident_report_no_position_recovery_suggestion".Translate ()
				};
			}
			// An incident needs at least a non-blank comment or one attachment; a voice recording
			// counts as an attachment.
			bool cond = !String.IsNullOrWhiteSpace (Comment) || !Attachments.IsEmpty;
			if (!cond) {
				throw new CVHumanException (null) {
					LocalizedDescription = "incident_report_no_comment_nor_attachments_report".Translate (),
					LocalizedRecoverySuggestion = "incident_report_no_comment_nor_attachments_recovery_suggestion".Translate ()
				};
			}
		}

		#region IProgressViewModel implementation

		/// <summary>
		/// Current value only; views that need updates use ProgressStatusObs.
		/// </summary>
		public string ProgressStatus {
			get {
				return StatusText;
			}
		}

		public IObservable<float> ProgressObs {
			get {
				return this.WhenAnyValue (self => self.ReportProgress);
			}
		}

		public IObservable<string> ProgressStatusObs {
			get {
				return this.WhenAnyValue (self => self.StatusText);
			}
		}

		/// <summary>
		/// The progress button is always shown with a fixed "cancel" label and runs
		/// CancelReportingCommand.
		/// </summary>
		public IObservable<string> ProgressButtonTextObs {
			get {
				return Observable.Return("cancel".Translate());
			}
		}

		public IObservable<bool> ProgressButtonHiddenObs {
			get {
				return Observable.Return(false);
			}
		}

		public ICommand ProgressStartOrCancelCommand {
			get {
				return CancelReportingCommand;
			}
		}

		#endregion
    }
}
