using System;
using System.Windows.Input;

using ReactiveUI;
using ReactiveUI.Legacy;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveCommand = ReactiveUI.Legacy.ReactiveCommand;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Implementation of preferences view model.
	/// </summary>
    public class PreferencesViewModel : AnalyticsViewModel
	{
		private IDesignViewModel _designViewModel;
		private string _languagesTitle;
		private string _dataTitle;
		private string _refreshDelayTitle;
		private string _preloadSectionTitle;
		private string _preloadDescriptionText;
		private string _doneButtonTitle;
		private string _appVersion;
		private string _tutorialTitle;
		private bool _showTutorialButton;

		/// <summary>
		/// Gets the preload view model.
		/// </summary>
		/// <value>The preload VM.</value>
		public UrlsPreloadViewModel PreloadVM { get; protected set; }

		/// <summary>
		/// Gets the cache view model.
		/// </summary>
		/// <value>The cache VM.</value>
		public CacheInfoViewModel CacheVM { get; protected set; }

		/// <summary>
		/// Gets the languages view model.
		/// </summary>
		/// <value>The languages VM.</value>
		public ILanguagesViewModel LanguagesVM { get; protected set; }

		/// <summary>
		/// Gets the languages title.
		/// </summary>
		/// <value>The languages title.</value>
		public string LanguagesTitle {
			get {
				return _languagesTitle;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _languagesTitle, value);
			}
		}

		/// <summary>
		/// Gets the data title.
		/// </summary>
		/// <value>The data title.</value>
		public string DataTitle {
			get {
				return _dataTitle;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _dataTitle, value);
			}
		}

		/// <summary>
		/// Gets the refresh delay title.
		/// </summary>
		/// <value>The refresh delay title.</value>
		public string RefreshDelayTitle {
			get {
				return _refreshDelayTitle;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _refreshDelayTitle, value);
			}
		}

		/// <summary>
		/// Gets the preload section title.
		/// </summary>
		/// <value>The preload section title.</value>
		public string PreloadSectionTitle {
			get {
				return _preloadSectionTitle;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _preloadSectionTitle, value);
			}
		}

		/// <summary>
		/// Gets the preload description text.
		/// </summary>
		/// <value>The preload description text.</value>
		public string PreloadDescriptionText {
			get {
				return _preloadDescriptionText;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _preloadDescriptionText, value);
			}
		}

		/// <summary>
		/// Gets the done button title.
		/// </summary>
		/// <value>The done button title.</value>
		public string DoneButtonTitle {
			get {
				return _doneButtonTitle;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _doneButtonTitle, value);
			}
		}

		public string AppVersion {
			get {
				return _appVersion;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _appVersion, value);
			}
		}

		/// <summary>
		/// Gets the tutorial title.
		/// </summary>
		public string TutorialTitle { 
			get { 
				return _tutorialTitle; 
			} 
			protected set { 
				this.RaiseAndSetIfChanged (ref _tutorialTitle, value); 
			} 
		}

		/// <summary>
		/// If true, display the tutorial button.
		/// </summary>
		public bool ShowTutorialButton { 
			get { 
				return _showTutorialButton; 
			} 
			protected set { 
				this.RaiseAndSetIfChanged (ref _showTutorialButton, value); 
			} 
		}

		/// <summary>
		/// You can subscribe on this cold observable to get notified when the languages title has changed.
		/// </summary>
		/// <value>The languages title observable.</value>
		public IObservable<string> LanguagesTitleObs { 
			get { 
				return this.WhenAnyValue (vm => vm.LanguagesTitle); 
			} 
		}
		/// <summary>
		/// You can subscribe on this cold observable to get notified when the data title has changed.
		/// </summary>
		/// <value>The data title observable.</value>
		public IObservable<string> DataTitleObs { 
			get { 
				return this.WhenAnyValue (vm => vm.DataTitle); 
			} 
		}
		/// <summary>
		/// You can subscribe on this cold observable to get notified when the refresh delay title has changed.
		/// </summary>
		/// <value>The refresh delay title observable.</value>
		public IObservable<string> RefreshDelayTitleObs { 
			get { 
				return this.WhenAnyValue (vm => vm.RefreshDelayTitle); 
			} 
		}

		/// <summary>
		/// Gets the tutorial command.
		/// </summary>
		public ICommand TutorialCommand { get; protected set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="PreferencesViewModel"/> class.
		/// </summary>
		/// <param name="designVM">Design view model, let to null to take the previous implementation of IDesignViewModel in the IoC</param>
		public PreferencesViewModel (IDesignViewModel designVM = null)
		{
			// The languages view model must be resolved first, because the preload and cache view
			// models below are built from it.
			SetupLanguagesViewModel ();
			SetupDesignViewModel (designVM);

			// A null LanguagesVM would already have thrown above, so both view models always
			// receive a language source.
			PreloadVM = new UrlsPreloadViewModel(null, null, LanguagesVM);
			CacheVM = new CacheInfoViewModel (null, LanguagesVM, null);
			// The design view model is needed here, so SetupDesignViewModel has to run before this
			// call.
			SetupStyleInfo ();

			// update i18n when language changed
			RegisterDisposable (LanguagesVM.CurrentLanguageObs.Subscribe(_ => UpdateI18n()));

			// The version is read once at construction and never refreshed afterwards.
			AppVersion = CVAppSettings.App.Version;

			// Analytics
			AnalyticsTitle = "Paramètres";

			// When the app resources hold no tutorial, TutorialCommand stays null and the button
			// stays hidden, so views must check ShowTutorialButton before binding.
			var tuto = Tutorial.FromAppResources ();
			ShowTutorialButton = tuto != null;
			if (tuto != null) {
				var cmd = new ReactiveCommand ();
				RegisterDisposable (cmd);
				RegisterDisposable (cmd.Subscribe (_ => {
					// The tutorial view model is created on each tap, so each visit starts fresh.
					DI.GetService<IECommunityRouter> ().NavigateToTutorial(new TutorialViewModel(tuto, null), true);
				}));
				TutorialCommand = cmd;
			}
		}

		private void SetupDesignViewModel (IDesignViewModel designViewModel = null)
		{
			// An explicit argument takes priority over the container; having neither is a
			// construction error.
			_designViewModel = designViewModel ?? DI.GetService<IDesignViewModel>();
			if (_designViewModel == null) {
				throw new ArgumentNullException ("designViewModel");
			}
		}

		private void SetupLanguagesViewModel ()
		{
			// The container is required to provide this view model; there is no built-in fallback.
			LanguagesVM = DI.GetService<ILanguagesViewModel>();
			if (LanguagesVM == null) {
				throw new NullReferenceException ("The languages view model is null, please inject one ILanguagesViewModel in the IoC container.");
			}
		}

		private CVColor _backgroundColor;
		/// <summary>
		/// Gets the background color.
		/// </summary>
		/// <value>The background color.</value>
		public CVColor BackgroundColor {
			get {
				return _backgroundColor;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _backgroundColor, value);
			}
		}

		private CVColor _textColor;
		/// <summary>
		/// Gets the color of the text.
		/// </summary>
		/// <value>The color of the text.</value>
		public CVColor TextColor {
			get {
				return _textColor;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _textColor, value);
			}
		}

		/// <summary>
		/// Only the even-row colours are used, so this screen matches even list cells.
		/// </summary>
		private void SetupStyleInfo() {
			// taking only even background and text color
			RegisterDisposable (_designViewModel.ListEvenCellBackgroundColorObs.BindTo (this, self => self.BackgroundColor));
			RegisterDisposable (_designViewModel.ListEvenCellTextColorObs.BindTo (this, self => self.TextColor));
		}

		/// <summary>
		/// This also runs once right at subscription, since CurrentLanguageObs is built on
		/// WhenAnyValue, so titles are filled before any language change.
		/// </summary>
		private void UpdateI18n ()
		{
			Title = "settings".Translate ();
			LanguagesTitle = "language_title".Translate ();
			DataTitle = "data_title".Translate ();
			RefreshDelayTitle = "refresh_delay".Translate ();
			DoneButtonTitle = "done".Translate ();
			PreloadSectionTitle = "preload_data".Translate ();
			PreloadDescriptionText = "preload_data_enable_use_of_app_with_no_internet_connection".Translate ();
			TutorialTitle = "tutorial_title".Translate ();
		}
	}
}
