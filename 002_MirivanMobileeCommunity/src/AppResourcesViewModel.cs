using System;
using System.Reactive.Linq;
using System.Reactive;
using ReactiveUI;
using ReactiveUI.Legacy;
using i18nNet;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class AppResourcesViewModel : BaseViewModel
	{
		/// <summary>
		/// Translated once when the class loads, so a later language change does not update these
		/// strings.
		/// </summary>
		private static string STATUS_DOWNLOADING = "downloading".Translate();
		private static string STATUS_ERROR = "dl_error_occured".Translate();
		private static string RETRY_BUTTON = "retry".Translate();

		public AppResourcesViewModel() : base()
		{
			// Button text
			RetryButtonText = RETRY_BUTTON;

			// Don't show loader at start
			ShowLoader = false;
			ShowRetryButton = false;
		}

		/// <summary>
		/// Downlad new resources and refresh data if any.
		/// </summary>
		public async void LoadAppResourcesAsync()
		{
			// Guard
			if (ShowLoader) return;

			// Update status
			ShowLoader = true;
			ShowRetryButton = false;
			Status = STATUS_DOWNLOADING;

			// Update
			var status = await AppResourcesBusiness.UpdateAppResourcesAsync();

			// Download circuits
			await CircuitBusiness.DownloadCircuitsIfNeedeed();

			// Guard
			if (status == AppResourcesBusiness.AppResourcesStatus.None) {
				ShowRetryButton = true;
				Status = STATUS_ERROR;
			}
			else {
				DI.GetService<IECommunityRouter>().NavigateToHome(animated: true);
			}

			// Update status
			ShowLoader = false;
		}

		bool _showLoader;
		/// <summary>
		/// Whether or not loader is shown
		/// </summary>
		public bool ShowLoader {
			get => _showLoader;
			set => this.RaiseAndSetIfChanged(ref _showLoader, value);
		}

		bool _showRetryButton;
		public bool ShowRetryButton {
			get => _showRetryButton;
			set => this.RaiseAndSetIfChanged(ref _showRetryButton, value);
		}

		string _status;
		/// <summary>
		/// Get or sets the status that should be shown
		/// </summary>
		public string Status {
			get => _status;
			set => this.RaiseAndSetIfChanged(ref _status, value);
		}

		/// <summary>
		/// Get or sets the retry button text
		/// </summary>
		public string RetryButtonText { get; set; }
	}
}
