/*
 * Base for view models that load data of type T through the LoadData command and expose loader,
 * error, empty and status-text state for binding. LoadData turns its parameter into options and
 * calls the subclass's LoadDataAsync. Each result is pushed into DataObs, and finished results
 * hide the loader. ShowData and StatusText are recomputed from ShowLoader, IsEmpty, HasError and
 * the four status texts whenever any of them changes. IsEmpty starts true and is never changed
 * here, so a subclass must update it before ShowData can turn true.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Splat;
using i18nNet;
using ReactiveUI;
using ReactiveUI.Legacy;

using System.Reactive;
using System.Reactive.Concurrency;
using System.Threading.Tasks;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity.Legacy
{
	[Obsolete("Use LoadingViewModel in a composable way instead.")]
	public abstract class LoadingViewModel<T> : BaseViewModel, ILoadingViewModel, Mirivan.Mobile.eCommunity.ILoadingViewModel
	{
		#region Bindings

		private bool _showLoader;
		public bool ShowLoader 
		{
			get { return _showLoader; }
			protected set { this.RaiseAndSetIfChanged(ref _showLoader, value); }
		}
		public IObservable<bool> ShowLoaderObs 
		{
			get { return this.WhenAnyValue(self => self.ShowLoader); }
		}

		private bool _showData;
		public bool ShowData 
		{
			get { return _showData; }
			protected set { this.RaiseAndSetIfChanged(ref _showData, value); }
		}
		public IObservable<bool> ShowDataObs 
		{
			get { return this.WhenAnyValue(self => self.ShowData); }
		}

		/// <summary>
		/// The negation of ShowData, as ShowStatusObs is of ShowDataObs.
		/// </summary>
		public bool ShowStatus 
		{
			get { return !_showData; }
			protected set { ShowData = !value; }
		}
		public IObservable<bool> ShowStatusObs 
		{
			get { return this.ShowDataObs.Select(show => !show); }
		}

		private bool _hasError;
		public bool HasError
		{
			get { return _hasError; }
			protected set { this.RaiseAndSetIfChanged(ref _hasError, value); }
		}
		public IObservable<bool> HasErrorObs 
		{
			get { return this.WhenAnyValue(self => self.HasError); }
		}

		private LoadginStatusEnum _loadingStatus;
		public LoadginStatusEnum LoadingStatus
		{
			get { return _loadingStatus; }
			set { this.RaiseAndSetIfChanged(ref _loadingStatus, value); }
		}

		private bool _isEmpty;
		public bool IsEmpty
		{
			get { return _isEmpty; }
			protected set { this.RaiseAndSetIfChanged(ref _isEmpty, value); }
		}
		public IObservable<bool> IsEmptyObs 
		{
			get { return this.WhenAnyValue(self => self.IsEmpty); }
		}

		private string _statusText;
		public string StatusText
		{
			get { return _statusText; }
			protected set { this.RaiseAndSetIfChanged(ref _statusText, value); }
		}
		public IObservable<string> StatusTextObs 
		{
			get { return this.WhenAnyValue(self => self.StatusText); }
		}

		private string _loadingStatusText;
		public string LoadingStatusText 
		{
			get { return _loadingStatusText; }
			set { this.RaiseAndSetIfChanged(ref _loadingStatusText, value); }
		}

		private string _noDataStatusText;
		public string NoDataStatusText
		{
			get { return _noDataStatusText; }
			set { this.RaiseAndSetIfChanged(ref _noDataStatusText, value); }
		}

		private string _successStatusText;
		public string SuccessStatusText
		{
			get { return _successStatusText; }
			set { this.RaiseAndSetIfChanged(ref _successStatusText, value); }
		}

		private string _errorStatusText;
		public string ErrorStatusText
		{
			get { return _errorStatusText; }
			set { this.RaiseAndSetIfChanged(ref _errorStatusText, value); }
		}

		#endregion

		public LoadingViewModel()
		{
			LoadingStatusText = "loading".Translate();
			NoDataStatusText = "no_data".Translate();
			SuccessStatusText = "";
			ErrorStatusText = "error_occured".Translate();

			// Initial state: no loader, no error and IsEmpty true. So ShowData starts false and
			// StatusText starts as the no-data text.
			ShowLoader = false;
			ShowData = false;
			HasError = false;
			LoadingStatus = LoadginStatusEnum.Loading;
			IsEmpty = true;

			var loaderObsShared = ShowLoaderObs;
			var isEmptyObsShared = IsEmptyObs;
			var hasErrorObsShared = HasErrorObs;
			var loadingStatusObsShared = this.WhenAnyValue(self => self.LoadingStatusText);
			var noDataObsShared = this.WhenAnyValue(self => self.NoDataStatusText);
			var successStatusObsShared = this.WhenAnyValue(self => self.SuccessStatusText);
			var errorStatusObsShared = this.WhenAnyValue(self => self.ErrorStatusText);

			IDisposable obsDisp = null;

			// ShowData is true only when not loading, not empty and without error.
			obsDisp = Observable.CombineLatest(loaderObsShared, isEmptyObsShared, hasErrorObsShared,
											   (showLoader, isEmpty, hasError) => !showLoader && !isEmpty && !hasError)
				.BindTo(this, self => self.ShowData);

			RegisterDisposable(obsDisp);

			obsDisp = Observable.CombineLatest(loaderObsShared, isEmptyObsShared, hasErrorObsShared,
											   loadingStatusObsShared, noDataObsShared, successStatusObsShared, errorStatusObsShared,
											   (showLoader, isEmpty, hasError, loadingStatus, noDataStatus, successStatus, errorStatus) =>
											   {
												   // Priority is loader text, then error text, then
												   // no-data text, then success text. For example, with
												   // ShowLoader false, HasError true and IsEmpty true,
												   // the error text is shown.
												   return showLoader ? loadingStatus : hasError ? errorStatus : isEmpty ? noDataStatus : successStatus;
											   })
				.BindTo(this, self => self.StatusText);

			RegisterDisposable(obsDisp);

			LoadData = new ReactiveCommand();

			RegisterDisposable(LoadData);

			// Error display path: sets LoadingStatus to Failed and hides the loader for every
			// exception. A cancellation clears HasError and keeps ErrorStatusText as the message;
			// any other exception sets HasError.
			obsDisp = LoadData.ThrownExceptions
				.CVLogIt()
					.Select(ex =>
					{
						var message = ErrorStatusText;

						// Only one level is unwrapped, and only the first inner exception is kept.
						if (ex is AggregateException) ex = (ex as AggregateException).InnerException;

						if (ex is TaskCanceledException)
						{
							HasError = false;
						}
						else
						{
							HasError = true;

							// CVHumanException supplies its own localized text; any other
							// exception shows its raw Message.
							if (ex is CVHumanException) message = (ex as CVHumanException).LocalizedDescription;
							else message = ex.Message;
						}

						LoadingStatus = LoadginStatusEnum.Failed;

						return message;
					})
					.Do(_ =>
						{
							ShowLoader = false;
						})
					.Where(_ => HasCachedData())
						.Do(_ =>
							{
								// The chain continues only when cached data exists. Then LoadData
								// is re-run with true, which the load handler reads as FromCache,
								// and the message is written to StatusText.
								LoadData.Execute(true);
							})

						.BindTo(this, self => self.StatusText);

			RegisterDisposable(obsDisp);

			// NOTE: In case of non cached case AND not canceled by user AND no network connection.
			obsDisp = LoadData.ThrownExceptions
				.FlattenAggregateException()
				.Where(ex => !IsLoadCanceled() && !HasCachedData())
					.SelectMany(ex => 
					{
						// NOTE: Careful: "no_network_connection" when can happen also if server is not reachable in that way.
						var userError = new UserError("no_network_connection".Translate(), 
													  "please_try_again_later".Translate());

						// Both Cancel and Retry are offered, but only RetryOperation is acted on
						// below. It re-runs LoadData with null, which selects the default options.
						userError.RecoveryOptions.Add(RecoveryCommands.NewCancelCommand());
						userError.RecoveryOptions.Add(RecoveryCommands.NewRetryCommand());

						return UserError.Throw(userError);
					})
				.Subscribe(result =>
					{
						// Retry loading data.
						if (result == RecoveryOptionResult.RetryOperation) LoadData.Execute(null);
					});

			RegisterDisposable(obsDisp);
			
			obsDisp = LoadData.
						RegisterAsync(obj =>
						{
							var options = LoadingViewModelLoadDataOptions.Default;
							
							// The loader is shown and the error cleared before the subclass
							// starts, so StatusText switches to the loading text.
							ShowLoader = true;
							HasError = false;
							
							// A bool parameter sets only FromCache on the default options. Any
							// other parameter, including null, leaves the defaults unchanged.
							if (obj is LoadingViewModelLoadDataOptions) options = (LoadingViewModelLoadDataOptions)obj;
							else if (obj is bool) options.FromCache = (bool)obj;

							// Cache loads keep the current status. After a failure with cache
							// fallback, LoadingStatus therefore stays Failed.
							if (!options.FromCache) 
							{
								LoadingStatus = LoadginStatusEnum.Loading;
							}

							return(LoadDataAsync(options));
						})
						.Subscribe(data =>
									{
										var status = data.Item2;

										// Only finished results hide the loader and clear the
										// error; partial results are forwarded with the loader
										// still shown.
										if (status.IsFinished)
										{
											ShowLoader = false;
											HasError = false;

											_dataObs.OnNext(data);

											// Only Loading advances to Loaded here; Failed and
											// Loaded stay as they are.
											if (LoadingStatus == LoadginStatusEnum.Loading) LoadingStatus = LoadginStatusEnum.Loaded;
										}
										else
										{
											_dataObs.OnNext(data);
										}
									});
			
			RegisterDisposable(obsDisp);

			// CancelDataLoading can run only while LoadData is executing, with true as its
			// starting can-execute value.
			CancelDataLoading = new ReactiveCommand(LoadData.IsExecuting, true);

			RegisterDisposable(CancelDataLoading);

			obsDisp = CancelDataLoading
						.Subscribe(_ =>
						{
							CancelLoad();
						});

			RegisterDisposable(obsDisp);
		}

		public void StartLoadingData(LoadingViewModelLoadDataOptions options)
		{
			LoadData.Execute(options);
		}

		/// <summary>
		/// Explicit interface implementation that routes to the CancelDataLoading command, so its
		/// can-execute rule still applies.
		/// </summary>
		void Mirivan.Mobile.eCommunity.ILoadingViewModel.CancelDataLoading()
		{
			CancelDataLoading.Execute(null);
		}

		public abstract bool IsLoadCanceled();

		public abstract bool HasCachedData();

		/// <summary>
		/// A plain Subject keeps no history, so results pushed before a subscription are not
		/// replayed to that subscriber.
		/// </summary>
		private ISubject<Tuple<T, LoadingStatus>> _dataObs = new Subject<Tuple<T, LoadingStatus>>();
		protected ISubject<Tuple<T, LoadingStatus>> DataObs
		{
			get { return _dataObs; }
		}

		public abstract IObservable<Tuple<T, LoadingStatus>> LoadDataAsync(LoadingViewModelLoadDataOptions options);

		public abstract void CancelLoad();

		public ReactiveCommand LoadData { get; private set; }

		public ReactiveCommand CancelDataLoading { get; private set; }
	}

	/// <summary>
	/// Progress marker that travels with each result; IsFinished decides whether the loader is
	/// hidden and Loading advances to Loaded.
	/// </summary>
	public class LoadingStatus
	{
		
		public bool IsFinished 
		{
			get;
			set;
		}

		public LoadingStatus()
		{
			
		}
	}
}
