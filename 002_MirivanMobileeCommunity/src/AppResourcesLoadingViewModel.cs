/*
 * Loads the app resources and sends the user on to the next screen once they arrive. The
 * constructor resolves a client and a router, each from its argument or else from DI, and throws
 * if either is still missing; the design view model is optional. It then builds the zip-loading
 * child view model and subscribes to the base class's data stream. LoadDataAsync cancels any
 * earlier load, optionally loads circuits first, and then calls LoadAppResources under a fresh
 * cancellation token. Each result first refreshes the design and fonts from the current resources,
 * then either starts the zip download or navigates home.
 */
using System;
using System.Reactive.Linq;
using Newtonsoft.Json;
using System.Reactive;
using Splat;
using System.Reactive.Disposables;
using ReactiveUI;
using System.Reactive.Subjects;

using Newtonsoft.Json.Linq;
using Mirivan.Mobile.Toolkit;
using System.Threading;
using Mirivan.Mobile.eCommunity.Legacy;
namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Loads the app resources only,
	/// and redirects to the appropriate view (ie. home or app resources loading view).
	/// </summary>
	public class AppResourcesLoadingViewModel : LoadingViewModel<bool>
	{
		IECommunityClient _client;
		IECommunityRouter _router;
		IDesignViewModel _designViewModel;
		CancellationTokenSource _cts;
		bool _userCanceledLoad;

		public AppResourcesLoadingViewModel(IECommunityClient client = null, IECommunityRouter router = null, IDesignViewModel designViewModel = null)
		{
			SetupClient(client);
			SetupRouter(router);
			SetupDesignViewModel(designViewModel);
			SetupZipLoadingViewModel();
			SetupLoadingSequence();
		}

		void SetupLoadingSequence()
		{
			NoDataStatusText = SuccessStatusText; // There is no chance to have a failure because we use cache data

			// Item1 is the flag that the subscriber below uses to choose between starting the zip
			// download and going home.
			var onSuccessDataReceived = DataObs
				.Select(d => d.Item1);

			// Do runs before Subscribe, so the design view model and the fonts are refreshed
			// before the screen changes or the download starts.
			RegisterDisposable(onSuccessDataReceived
				.Do(_ =>
					{
					// The design view model may be null, because SetupDesignViewModel does not
					// throw when neither the argument nor DI supplies one.
					if (_designViewModel != null)
					{
						_designViewModel.UpdateWithAppResources(AppResources.GetCurrentResources());

						var fonts = DI.GetService<IFonts>();
						if (fonts != null)
							{	
								fonts.SetAppFonts(_designViewModel.Font);	
							}
						}
					})
				.Subscribe(shouldDownloadZip => {
					if (shouldDownloadZip)
					{
						this.AppResourcesZipLoadingVM
							.LoadData.Execute(null);
					}
					else
					{
						_router.NavigateToHome();
					}
			}));
		}

		public AppResourcesZipLoadingViewModel AppResourcesZipLoadingVM { get; protected set; }

		void SetupZipLoadingViewModel()
		{
			this.AppResourcesZipLoadingVM = new AppResourcesZipLoadingViewModel(_client, _router);
		}

		void SetupClient(IECommunityClient client)
		{
			// An explicit argument takes priority over the DI lookup. If neither gives a client,
			// the constructor throws and no view model is created.
			_client = client ?? DI.GetService<IECommunityClient>();
			if (_client == null) {
				throw new ArgumentNullException(
					"client",
					"UrlsPreloadViewModel requires an IECommunityClient to work. Please provide one in the constructor or" +
					" inject one with `RxApp.MutableResolver.RegisterConstant(/* your client */, typeof(IECommunityClient))`.");
			}
		}

		void SetupRouter(IECommunityRouter router)
		{
			_router = router ?? DI.GetService<IECommunityRouter>();
			if (_router == null) {
				throw new ArgumentNullException(
					"router",
					"UrlsPreloadViewModel requires an IECommunityRouter to work. Please provide one in the constructor or" +
					" inject one with `RxApp.MutableResolver.RegisterConstant(/* your client */, typeof(IECommunityRouter))`.");
			}
		}

		void SetupDesignViewModel(IDesignViewModel designViewModel)
		{
			// Unlike the client and the router, a missing design view model is allowed and is
			// checked for null at each use.
			_designViewModel = designViewModel ?? DI.GetService<IDesignViewModel>();
		}

		public override IObservable<Tuple<bool, LoadingStatus>> LoadDataAsync(LoadingViewModelLoadDataOptions options)
		{
			// Any running load is cancelled first. The current flag is passed through, so this
			// call leaves the flag unchanged.
			CancelLoad(_userCanceledLoad);

			// A cache load finishes at once with false, so the subscriber navigates home without
			// calling the client.
			if (options.FromCache) {
				return Observable.Return(Tuple.Create(false, new LoadingStatus {
					IsFinished = true,
				}));
			}

			_userCanceledLoad = false;
			_cts = new CancellationTokenSource();

			// new TimeSpan() is zero. This zero interval is passed as the cache invalidation
			// interval to both the circuits load and the resources load.
			TimeSpan cacheInvalidationInterval = new TimeSpan();

            IObservable<Unit> circuitsDataLoad = null;

             // Circuits are loaded only when the app setting is on and an ITourClient is
             // registered. That load uses CancellationToken.None, so CancelLoad does not stop it.
             if (CVAppSettings.App.ShouldLoadCircuitsOnSplashscreen && DI.GetService<ITourClient>() != null)
            {
                circuitsDataLoad = DI.GetService<ICircuitsViewModels>()
                .GetAll(cacheInvalidationInterval, CancellationToken.None, default(TimeSpan))
                .Select(_ => Unit.Default);
            }

            // This fallback gives the chain a single value to start from when circuits are
            // skipped.
            if (circuitsDataLoad == null) {
                circuitsDataLoad = Observable.Return(Unit.Default);
            }

            // Only the first circuits value starts the resources load. If the circuits stream
            // completes without a value, LoadAppResources is never called.
            return circuitsDataLoad
                .Take(1)
                .SelectMany(_ =>
                    _client.LoadAppResources(cacheInvalidationInterval, _cts.Token)
                    .Select(data => Tuple.Create(data, new LoadingStatus { IsFinished = true }))
                );
		}

		/// <param name="userCanceledLoad">Will send the user to the home view model</param>
		void CancelLoad(bool userCanceledLoad)
		{
			_userCanceledLoad = userCanceledLoad;
			// Cancelling, disposing and navigating happen only while a token source exists.
			// Clearing it to null makes a second cancel do nothing.
			if (_cts != null) {
				_cts.Cancel();
				_cts.Dispose();
				_cts = null;
				if (userCanceledLoad)
				{
					// Home is reached through the router from DI, not through the router stored in
					// the field.
					var router = DI.GetService<IECommunityRouter>();
					if (router != null)
					{
						router.NavigateToHome();
					}
				}
			}
		}

		public override void CancelLoad()
		{
			CancelLoad(userCanceledLoad : true);
		}

		public override bool HasCachedData()
		{
			// Reports no cache when there are no current resources or when UpdatedAt is still
			// default(DateTime). For example, null resources give default and therefore false.
			return (AppResources.GetCurrentResources()?.UpdatedAt ?? default(DateTime)) != default(DateTime);
		}

		public override bool IsLoadCanceled()
		{
			return _userCanceledLoad;
		}
	}
}
