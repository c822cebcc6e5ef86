//
//  Implementation of IProgressViewModel to charge items resources for a service
//


using System;
using i18nNet;
using System.Threading;
using System.Reactive.Linq;
using ReactiveUI;
using System.IO;
using System.Windows.Input;
using System.Reactive.Disposables;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class ItemsResourcesLoadViewModel : LoadingViewModel<CVWebClientProgressInformation>, IProgressViewModel
	{
		IECommunityClient _client;
		string _serviceId;

		/// <summary>
		/// Source for the running download; each load replaces it and CancelLoad sets it to null.
		/// </summary>
		CancellationTokenSource _cts;

		float _progress;

		public float Progress
		{
			get { return _progress; }
			protected set { this.RaiseAndSetIfChanged(ref _progress, value); }
		}

		string _progressAsString;

		public string ProgressAsString
		{
			get { return _progressAsString; }
			protected set { this.RaiseAndSetIfChanged(ref _progressAsString, value); }
		}

		public ItemsResourcesLoadViewModel(string serviceId, IECommunityClient client = null)
		{
			// Falls back to the locator when no client is passed, and throws when neither supplies
			// one.
			_client = client ?? DI.GetService<IECommunityClient>();
			if (_client == null)
			{
				throw new ArgumentNullException("client");
			}

			_serviceId = serviceId;
			if (serviceId == null)
			{
				throw new ArgumentNullException("serviceId");
			}

			LoadingStatusText = "items_resources_loading_description".Translate();
			SuccessStatusText = "";
			ErrorStatusText = "error_occured".Translate();

			// Subscriptions are set up once here, before any load runs.
			SetupLoadingSequence();
		}

		void SetupLoadingSequence()
		{
			// Item1 is the progress object of each loaded tuple; null entries are dropped so they
			// reset neither Progress nor the status text.
			var dataObservable = DataObs.Select(obs => obs.Item1).Where(p => p != null);

			RegisterDisposable(dataObservable
			                   .Select(d => d.Progress)
			                   .Subscribe(progress => Progress = progress));

			// Progress is a 0–1 fraction truncated to a whole percent, e.g. 0.256 gives 25 and
			// then "25%".
			RegisterDisposable(this.WhenAnyValue(vm => vm.Progress)
			                   .Select(progress => (int)(progress * 100))
			                   .Select(percent => string.Format("{0}%", percent))
			                   .Subscribe(progress => ProgressAsString = progress));

			RegisterDisposable(dataObservable
			                   .Select(progress => progress.StatusLocalizedDescription)
			                   .Subscribe(
				status => LoadingStatusText = status));	
		}

		public override IObservable<Tuple<CVWebClientProgressInformation, LoadingStatus>> LoadDataAsync(
			LoadingViewModelLoadDataOptions options)
		{
			// A cache request completes at once with a finished status and does not call the
			// client.
			if (options.FromCache)
			{
				return Observable.Return(Tuple.Create(
					new CVWebClientProgressInformation() { IsFinish = true },
					new LoadingStatus() { IsFinished = true }
				));
			}

			// The new source is stored before the old one is cancelled and disposed, so a second
			// call stops the previous request while IsLoadCanceled reports the new one as still
			// running.
			var oldCTS = _cts;
			_cts = new CancellationTokenSource();
			if (oldCTS != null) { oldCTS.Cancel(); oldCTS.Dispose(); }

			// Each progress report becomes a tuple whose LoadingStatus is finished exactly when
			// the report's IsFinish is set.
			return _client.GetItemsResourcesForService(_serviceId, default(TimeSpan), _cts.Token, false)
				.Select(d => new Tuple<CVWebClientProgressInformation, LoadingStatus>(
					d, new LoadingStatus() { IsFinished = d.IsFinish }
				));
		}

		public override void CancelLoad()
		{
			if (_cts != null)
			{
				_cts.Cancel();
				_cts.Dispose();
				// Clearing the field makes IsLoadCanceled return true and turns a repeated call
				// into a no-op.
				_cts = null;
			}
		}

		public override bool IsLoadCanceled()
		{
			// Also true before the first load, when no source exists yet.
			return _cts == null || _cts.IsCancellationRequested;
		}

		public override bool HasCachedData()
		{
			return false;
		}

		/// <summary>
		/// Returns the percentage text, whereas ProgressStatusObs below streams the status text.
		/// </summary>
		public string ProgressStatus
		{
			get { return ProgressAsString; }
		}

		public IObservable<float> ProgressObs
		{
			get { return this.WhenAnyValue(self => self.Progress); }
		}

		public IObservable<string> ProgressStatusObs
		{
			get { return StatusTextObs; }
		}

		public IObservable<string> ProgressButtonTextObs
		{
			get { return Observable.Return("cancel".Translate()); }
		}

		public IObservable<bool> ProgressButtonHiddenObs
		{
			get { return Observable.Return(false); }
		}

		/// <summary>
		/// The progress button only cancels: its caption is the translated cancel text and it is
		/// never hidden.
		/// </summary>
		public ICommand ProgressStartOrCancelCommand
		{
			get { return CancelDataLoading; }
		}
	}
}
