/*
 * Loading-screen contract pairing loader visibility, status text and status visibility with
 * observables of each. StartLoadingData takes options, and CancelDataLoading takes no arguments.
 */
using System;
using ReactiveUI;
using ReactiveUI.Legacy;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Linq;

namespace Mirivan.Mobile.eCommunity
{
	public interface ILoadingViewModel
	{
        bool ShowLoader { get; }

        IObservable<bool> ShowLoaderObs { get; }

        string StatusText { get; }

        IObservable<string> StatusTextObs { get; }

        bool ShowStatus { get; }

        IObservable<bool> ShowStatusObs { get; }

		void StartLoadingData (LoadingViewModelLoadDataOptions options);

		void CancelDataLoading ();
	}
}
