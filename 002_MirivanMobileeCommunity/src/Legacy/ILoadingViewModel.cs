/*
 * Obsolete loading contract that adds data, error and empty flags, fixed status texts and legacy
 * commands.
 */
using System;
using ReactiveUI.Legacy;

namespace Mirivan.Mobile.eCommunity.Legacy
{
	[Obsolete("Use Mirivan.Mobile.eCommunity.ILoadingViewModel instead.")]
	public interface ILoadingViewModel : Mirivan.Mobile.eCommunity.ILoadingViewModel
	{
		IObservable<bool> ShowDataObs { get; }

		IObservable<bool> HasErrorObs { get; }

		IObservable<bool> IsEmptyObs { get; }


		string LoadingStatusText { get; }

		string NoDataStatusText { get; }

		string SuccessStatusText { get; }

		string ErrorStatusText { get; }


		ReactiveCommand LoadData { get; }

		/// <summary>
		/// Shares its name with the base method, so the member reached depends on the reference
		/// type.
		/// </summary>
		ReactiveCommand CancelDataLoading { get; }
	}
}
