/*
 * Drives a preload screen that downloads all item resources and then all data, and reports
 * progress, status text and the last successful preload date. LoadDataAsync builds the download
 * stream for the LoadingViewModel base class, and its emissions come back through DataObs. Each
 * emission updates Progress; once finished, the current Unix timestamp is stored under
 * PreferencesLastPreloadDateKey and the cache size is refreshed. One toggle command starts or
 * cancels loading depending on ShowLoader. Language or loader changes retranslate the button and
 * the date text.
 */
using System;
using Newtonsoft.Json;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using Mirivan.Mobile.eCommunity.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class UrlsPreloadViewModel : LoadingViewModel<CVWebClientProgressInformation>
	{
		#region Preferences Keys

		public const string PreferencesLastPreloadDateKey = "com.chlorophyll-vision.eCommunity.082479473T75.last_preload_date";

		#endregion

		#region Constructors

		private IECommunityClient _client;
		private IAnalyticsClient _analytics;
		private ILanguagesViewModel _languagesVM;

		/// <summary>
		/// Initializes a new instance of the <see cref="Mirivan.Mobile.eCommunity.UrlsPreloadViewModel"/> class.
		/// </summary>
		/// <param name="client">Client. By default, `DI.GetService<IECommunityClient>()` will be used.</param>
		/// <param name="analytics">Analytics. By default, `DI.GetService<IAnalyticsClient>()` will be used.</param>
		/// <param name="languagesVM">LanguagesVM. By default, `DI.GetService<ILanguagesViewModel>()` will be used.</param>
		public UrlsPreloadViewModel(IECommunityClient client = null, IAnalyticsClient analytics = null, ILanguagesViewModel languagesVM = null)
		{
			LoadingStatusText = "preparing_download_of_ressources".Translate();

			SetupDependencies(client, analytics);
			SetupLanguagesViewModel(languagesVM);

			// Runs after SetupLanguagesViewModel because the date is formatted with the current
			// language's culture.
			RefreshLastPreloadDate();

			SetupProgressAndTexts();
			SetupLoadingSequence();
			SetupLoadDataToggleCommand();
			SetupCurrentLanguageChanges();
		}

		private void SetupDependencies(IECommunityClient client, IAnalyticsClient analytics)
		{
			_client = client ?? DI.GetService<IECommunityClient>();
			if (_client == null)
				throw new ArgumentNullException("client", "UrlsPreloadViewModel requires an IECommunityClient to work. Please provide one in the constructor or inject one with `DI.RegisterConstant(/* your client */, typeof(IECommunityClient))`.");

			_analytics = analytics ?? DI.GetService<IAnalyticsClient>();
		}

		private void SetupLanguagesViewModel(ILanguagesViewModel languagesVM = null)
		{
			_languagesVM = languagesVM ?? DI.GetService<ILanguagesViewModel>();
			if (_languagesVM == null)
				throw new ArgumentNullException("languagesVM", "UrlsPreloadViewModel requires an ILanguagesViewModel to work. Please provide one in the constructor or inject one with `DI.RegisterConstant(/* your languagesVM */, typeof(ILanguagesViewModel))`.");
		}

		#endregion

		#region Progress

		private float _progress;

		public float Progress
		{
			get
			{
				return _progress;
			}
			protected set
			{
				this.RaiseAndSetIfChanged(ref _progress, value);
			}
		}

		private string _loadingButtonText;

		public string LoadingButtonText
		{
			get
			{
				return _loadingButtonText;
			}
			protected set
			{
				this.RaiseAndSetIfChanged(ref _loadingButtonText, value);
			}
		}

		private void SetupProgressAndTexts()
		{
			Progress = 0;
		}

		#endregion

		#region Preload

		private void SetupLoadingSequence()
		{
			// Every emission, finished or not, drives the progress bar and the status line.
			DataObs
				.Subscribe(data => {
					Progress = data.Item1.Progress;
					StatusText = data.Item1.StatusLocalizedDescription;
				});

			// The timestamp is saved before RefreshLastPreloadDate reads it back, so
			// SuccessStatusText already holds the new date when it is copied into StatusText.
			DataObs
				.Where(data => data.Item2.IsFinished)
				.Subscribe(_ => {

					CVUserPreferences.Instance.SetValueForKey(PreferencesLastPreloadDateKey, DateTime.Now.ToUnixTimestamp());
					CVCache.SharedCache.RefreshCacheSize();
					RefreshLastPreloadDate();
					StatusText = SuccessStatusText;
				});
		}

		#endregion

		#region LastPreloadDate

		private string _lastPreloadFormattedDate;

		public string LastPreloadFormattedDate
		{
			get
			{
				return _lastPreloadFormattedDate;
			}
			protected set
			{
				this.RaiseAndSetIfChanged(ref _lastPreloadFormattedDate, value);
			}
		}

		#endregion

		#region Current language

		private void SetupCurrentLanguageChanges()
		{
			// CombineLatest emits only after both streams have emitted once, then again on any
			// change of either. The label is "cancel" while the loader shows and "preload"
			// otherwise, and the date text is rebuilt in the current culture.
			RegisterDisposable(
                this.ShowLoaderObs.CombineLatest(_languagesVM.CurrentLanguageObs, (showLoader, lang) => {

					var loadingBtnTextKey = showLoader ? "cancel" : "preload";

					return new { CurrentLanguage = lang, LoadingButtonText = loadingBtnTextKey.Translate() };
				})
				.Subscribe(x => {
					LoadingButtonText = x.LoadingButtonText;
					RefreshLastPreloadDate();
				})
			);
		}

		#endregion

		#region Data handling

		private void RefreshLastPreloadDate()
		{
			// A missing key yields -1, and any value not above 0 falls through to
			// "no_preload_date".
			var lastPreloadDateTimestamp = CVUserPreferences.Instance.GetLongForKey(PreferencesLastPreloadDateKey, -1);
			if (lastPreloadDateTimestamp > 0)
			{
				var date = lastPreloadDateTimestamp.AsUnixTimestamp();
				// "D" is the long date pattern of the culture named by the current language code.
				LastPreloadFormattedDate = string.Format("last_preload_date_{0}".Translate(), date.ToString("D", new System.Globalization.CultureInfo(_languagesVM.CurrentLanguage.Code)));
			}
			else
			{
				LastPreloadFormattedDate = "no_preload_date".Translate();
			}

			// Both texts show the date, so the idle screen and the success screen read the same.
			NoDataStatusText = LastPreloadFormattedDate;
			SuccessStatusText = LastPreloadFormattedDate;
		}

		#endregion

		#region Toggle loading commands

		public ReactiveUI.Legacy.ReactiveCommand LoadDataToggleCommand { get; protected set; }

		private void SetupLoadDataToggleCommand()
		{
			LoadDataToggleCommand = new ReactiveUI.Legacy.ReactiveCommand();
			RegisterDisposable(LoadDataToggleCommand);

			RegisterDisposable(
				LoadDataToggleCommand
					.Subscribe(_ => {

						// ShowLoader being true means a load is running, so the same button
						// cancels it.
						if (ShowLoader)
						{
							CancelDataLoading.Execute(null);
						}
						else
						{
							LoadData.Execute(null);
						}
					})
			);
		}

		#endregion

		#region LoadingViewModel

		/// <summary>
		/// Token source of the running download, or null when none runs; LoadDataAsync, CancelLoad
		/// and IsLoadCanceled all share it.
		/// </summary>
		private CancellationTokenSource _cts;

		public override IObservable<Tuple<CVWebClientProgressInformation, LoadingStatus>> LoadDataAsync(LoadingViewModelLoadDataOptions options)
		{
			// Cancels and disposes any earlier token source, so only one download is live at a
			// time.
			CancelLoad();
			Progress = 0;

			if (options.FromCache)
			{
				// The cache path emits a single finished tuple with empty progress and then
				// completes.
				return Observable.Return(Tuple.Create(new CVWebClientProgressInformation(), new LoadingStatus { IsFinished = true }));
			}

			_cts = new CancellationTokenSource();

			var observable = _client.GetAllItemsResources(ct: _cts.Token);
			// LoadAllData's fraction p is mapped to a count out of 100: p = 0.425 gives
			// TotalBytesWritten 42, because the cast truncates. The item is marked finished only
			// when p is exactly 1.0f.
			IObservable<CVWebClientDownloadProgressInformation> allDataLoading = _client
				.LoadAllData(null, _cts.Token)
				.Select(p => new CVWebClientDownloadProgressInformation
				{
					IsFinish = p == 1.0f,
					StatusLocalizedDescription = "items_resources_loading_description".Translate(),
					TotalBytesExpectedToWrite = 100,
					TotalBytesWritten = (int)(p * 100)
				});
			// Resource progress passes through until an item with IsFinish arrives. That item is
			// replaced by the data-loading stream, so finishing the resource phase is never
			// reported as overall completion.
			return observable
				// Switch to data loading ...
				.SelectMany(progress => {
					return progress.IsFinish ? allDataLoading : Observable.Return(progress);
				})
				.Select(data => Tuple.Create(data, new LoadingStatus { IsFinished = data.IsFinish }));
		}

		/// <summary>
		/// Cancel, then Dispose, then null, so IsLoadCanceled reports true afterwards and a
		/// repeated call does nothing.
		/// </summary>
		public override void CancelLoad()
		{
			if (_cts != null)
			{
				_cts.Cancel();
				_cts.Dispose();
				_cts = null;
			}
		}

		public override bool IsLoadCanceled()
		{
			// A null token source means nothing is running, either because no load started or
			// because CancelLoad cleared it.
			return _cts == null || _cts.IsCancellationRequested;
		}

		//  We have always to reload all the data
		public override bool HasCachedData()
		{
			return false;
		}

		#endregion
	}
}
