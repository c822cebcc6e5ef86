/*
 * Loads the list of services for a screen in one of two modes, fixed at construction. Network mode
 * fetches top services through an IECommunityClient; subservice mode reads a parent service's
 * Subservices. Both constructors then run CommonSetup, which needs an injected ILanguagesViewModel
 * for the localized texts and the title. LoadDataAsync picks the mode from _useNetwork, and only
 * the network path creates the CancellationTokenSource that CancelLoad cancels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActiveRecord.Mobile;
using System.Reactive.Linq;
using System.Threading;
using Mirivan.Mobile.eCommunity;
using i18nNet;
using ReactiveUI;
using Mirivan.Mobile.eCommunity.Legacy;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class ServicesLoadingViewModel : LoadingViewModel<IReadOnlyList<Service>> 
	{
		private ILanguagesViewModel _languagesViewModel;
		private IECommunityClient _client;
		private Service _servicesParent;

		private bool _useNetwork;
		private CancellationTokenSource _cts;

		public ServicesLoadingViewModel(IECommunityClient client = null) 
		{
			SetupWithClient (client);
			CommonSetup ();
		}

		/// <summary>
		/// Looks up the parent by id and passes the result, null included, to the Service
		/// constructor and its Assert.ThrowIfNull check.
		/// </summary>
		public ServicesLoadingViewModel(string servicesParentId) : this (ActiveModel<Service>.Find(servicesParentId)) {}

		public ServicesLoadingViewModel(Service servicesParent) 
		{
			SetupWithServicesParent(servicesParent);
			CommonSetup ();
		}

		private void CommonSetup()
		{
			SetupLanguagesViewModel (); 
			SetupStatusTexts (); 
			SetupIsEmptyState ();
			SetupTitle (); 
		}

		private void SetupLanguagesViewModel()
		{
			_languagesViewModel = DI.GetService<ILanguagesViewModel> ();
			if (_languagesViewModel == null) 
			{
				throw new NotSupportedException ("ServicesLoadingViewModel needs an injected ILanguagesViewModel to work.");
			}
		}

		private void SetupWithClient(IECommunityClient client)
		{
			_useNetwork = true;
			_client = client ?? Assert.ThrowIfNull(DI.GetService<IECommunityClient>(), "client");
		}

		private void SetupWithServicesParent(Service servicesParent)
		{
			_useNetwork = false;
			_servicesParent = Assert.ThrowIfNull(servicesParent, "servicesParent");
		}

		private void SetupTitle()
		{
			// A parent supplies a fixed title; without one, the title is translated again from the
			// home key on every language emission.
			if (_servicesParent != null) 
			{
				Title = _servicesParent.Title;
			} 
			else 
			{
				RegisterDisposable(_languagesViewModel.CurrentLanguageObs.Subscribe(_ => {
					Title = "home".Translate();
				}));
			}
		}

		private void SetupStatusTexts()
		{
			RegisterDisposable(_languagesViewModel.CurrentLanguageObs.Subscribe(_ => {
				NoDataStatusText = "no_services_description".Translate();
				LoadingStatusText = "top_services_loading_description".Translate();
			}));
		}

		private void SetupIsEmptyState()
		{
			// IsEmpty is true for a null or zero-length list: [] gives true and [a] gives false.
			RegisterDisposable (LoadedServicesObs.Select (
				(services) => services == null || services.Count == 0)
				.BindTo(this, self => self.IsEmpty));
		}

		public override IObservable<Tuple<IReadOnlyList<Service>, LoadingStatus>> LoadDataAsync(LoadingViewModelLoadDataOptions options)
		{
			if (!_useNetwork) 
			{
				return SubservicesLoadDataAsync (options);
			} 
			else 
			{
				return NetworkLoadDataAsync (options);
			}
		}

		protected virtual IObservable<Tuple<IReadOnlyList<Service>, LoadingStatus>> NetworkLoadDataAsync(LoadingViewModelLoadDataOptions options)
		{
			IObservable<List<Service>> servicesObservable = null;

			// FromCache reads Service.TopServices() locally and creates no token, so a token from
			// an earlier network load is left in place.
			if (options.FromCache) 
			{
				servicesObservable = Observable.Return (Service.TopServices ().ToList ());
			}
			else 
			{
				// Any earlier request is cancelled first, so only the newest network load owns
				// _cts.
				CancelLoad();
				_cts = new CancellationTokenSource();

				// Both spans default to TimeSpan.Zero; ForceRefresh changes only cacheTimeout,
				// setting it to -1 ms.
				var timeout = default(TimeSpan);
				var cacheTimeout = default(TimeSpan);
				if (options.ForceRefresh)
				{
					cacheTimeout = TimeSpan.FromMilliseconds(-1);
				}

				servicesObservable = _client.GetServices(false, timeout, _cts.Token, cacheTimeout); 
			}

			return servicesObservable.Select((services) => {
				return Tuple.Create((IReadOnlyList<Service>)services, new LoadingStatus() {
					IsFinished = true
				});
			});
		}

		private IObservable<Tuple<IReadOnlyList<Service>, LoadingStatus>> SubservicesLoadDataAsync(LoadingViewModelLoadDataOptions options)
		{
			// Options are ignored here: the parent's Subservices are copied into a list and
			// returned at once, marked as finished.
			var newlyLoadedServices = _servicesParent.Subservices.ToList ();
			var loadingState = new LoadingStatus () {
				IsFinished = true
			};

			return Observable.Return (Tuple.Create ((IReadOnlyList<Service>)newlyLoadedServices, loadingState));
		} 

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
			// Returns true when no token exists, which includes subservice mode and any time after
			// CancelLoad.
			return _cts == null || _cts.IsCancellationRequested;
		}

		public override bool HasCachedData()
		{
			return ActiveModel<Service>.Count () > 0;
		}

		public IObservable<IReadOnlyList<Service>> LoadedServicesObs
		{
			get 
			{
				// Every DataObs emission is copied into a new list taken from its first item; the
				// status part of the tuple is dropped.
				return DataObs.Select ((t) => t.Item1.ToList ());
			}
		}

		public override void Dispose()
		{
			base.Dispose ();
			CancelLoad ();
		}
	}
}
