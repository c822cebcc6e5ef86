/*
 * Listens for DownloadManager completion broadcasts, reads the finished download's status and, on
 * success or failure, finds the Circuit whose resources-zip or tiles download id matches. On
 * success it sets that id to -1, saves the circuit, unzips the archive asynchronously into the
 * shared cache or the circuit's tiles folder and deletes the zip afterwards. It then marks the
 * circuit cached once both ids are -1 and mirrors this in the circuit's view model. On failure it
 * clears the view model's download and cached flags and deletes any zip left on disk.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;

using Mirivan.Mobile.Toolkit;
using System;
using System.Linq;

namespace Mirivan.Mobile.eCommunity
{
	[BroadcastReceiver]
	[IntentFilter(new[] { DownloadManager.ActionDownloadComplete })]
	public class DownloadBroadcastReceiver : BroadcastReceiver
	{

		private DownloadManager _downloadManager;

		public DownloadBroadcastReceiver ()
		{
			// The manager comes from the shared application context when the receiver is built,
			// not from the context passed to OnReceive.
			_downloadManager = (DownloadManager) AndroidContext.SharedContext.GetSystemService(global::Android.Content.Context.DownloadService);
		}

		public override void OnReceive (Context context, Intent intent)
		{
			if (intent.Action == DownloadManager.ActionDownloadComplete) {

			    DownloadManager.Query q = new DownloadManager.Query();

			    // A missing extra yields -1, which the check below rejects.
			    long downloadId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, -1);

				if (downloadId >= 0) {

					q.SetFilterById(downloadId);
					var c = _downloadManager.InvokeQuery(q);

					// MoveToFirst is false when no row has this id; statuses other than Successful
					// and Failed, such as running or paused, fall through and are ignored.
					if (c.MoveToFirst())
					{
						var columnIndex = c.GetColumnIndex(DownloadManager.ColumnStatus);
						var status = c.GetInt(columnIndex);
						switch (status)
						{
						case (int)DownloadStatus.Successful:
							HandleDownloadCompleteIntent(downloadId);
							break;
						case (int)DownloadStatus.Failed:
							HandleDownloadFailedIntent(downloadId);
							break;
						}
					}

				}

			}

		}

		private void HandleDownloadFailedIntent (long downloadId)
		{

			CVLog.Debug("HandleDownloadFailedIntent");

			// Loads every circuit into memory and takes the first whose zip or tiles id equals the
			// download id.
			Circuit c = ActiveRecord.Mobile.ActiveModel<Circuit>.All().ToList().FirstOrDefault(x => {
				return x.AndroidZipDownloadId == downloadId || x.AndroidTilesDownloadId == downloadId;
			});
			if (c != null) {
				var circuitsViewModels = DI.GetService<ICircuitsViewModels>();
				if (circuitsViewModels != null) {
					var circuitViewModel = circuitsViewModels.GetViewModelWithId(c.Id);
					if (circuitViewModel != null) {
						circuitViewModel.IsDownloadingResources = false;
						circuitViewModel.CircuitCached = false;
						circuitViewModel.PreloadViewModel.CircuitCached = false;
					}
				}
				// The lookup guarantees one of the two ids matched, so when the zip id does not
				// match the tiles id did.
				if (c.AndroidZipDownloadId == downloadId) {
					string path = Circuit.GetResourcesDownloadZipPath(c.Id);
					if (System.IO.File.Exists(path)) {
						System.IO.File.Delete(path);
					}
				} else {
					string path = Circuit.GetTilesDownloadZipPath(c.Id);
					if (System.IO.File.Exists(path)) {
						System.IO.File.Delete(path);
					}
				}
			}

		}

		private void HandleDownloadCompleteIntent (long downloadId)
		{

			CVLog.Debug("HandleDownloadCompleteIntent");

			Circuit c = ActiveRecord.Mobile.ActiveModel<Circuit>.All().ToList().FirstOrDefault(x => {
				return x.AndroidZipDownloadId == downloadId || x.AndroidTilesDownloadId == downloadId;
			});

			if (c != null) {

				if (c.AndroidZipDownloadId == downloadId) {
					string zipPath = Circuit.GetResourcesDownloadZipPath(c.Id);
					// Setting the id to -1 and saving marks this download as finished before the
					// unzip starts.
					c.AndroidZipDownloadId = -1;
					c.Save();
				
					// Declared before the Subscribe call so the progress callback can dispose of
					// its own subscription once the unzip finishes.
					IDisposable unzipSubscription = null; 
					unzipSubscription = CVZipHelper.UnzipAsync(zipPath, CVCache.SharedCache.CachePath).Subscribe(progress => {
						if (progress.IsFinish) {
							System.IO.File.Delete(zipPath);
							unzipSubscription.Dispose();
						}
					}, ex => {
						CVLog.Debug("Unzip of resources failed: " + ex.Message);
						if (System.IO.File.Exists(zipPath)) {
							System.IO.File.Delete(zipPath);
						}
					});
				} else {
					string zipPath = Circuit.GetTilesDownloadZipPath(c.Id);
					c.AndroidTilesDownloadId = -1;
					c.Save();

					IDisposable unzipSubscription = null; 
					unzipSubscription = CVZipHelper.UnzipAsync(zipPath, Circuit.GetTilesDirectory(c.Id)).Subscribe(progress => {
						if (progress.IsFinish) {
							System.IO.File.Delete(zipPath);
							unzipSubscription.Dispose();
						}
					}, ex => {
						CVLog.Debug("Unzip of tiles failed: " + ex.Message);
						if (System.IO.File.Exists(zipPath)) {
							System.IO.File.Delete(zipPath);
						}
					});
				}

				// Reloads the circuit from storage and sets Cached from the ids alone: e.g. if the
				// tiles id is already -1 and the zip id was just set to -1, Cached becomes true
				// even while the unzip is still running.
				c = ActiveRecord.Mobile.ActiveModel<Circuit>.Find(c.Id);
				c.Cached = c.AndroidTilesDownloadId == -1 && c.AndroidZipDownloadId == -1;
				c.Save();

				var circuitsViewModels = DI.GetService<ICircuitsViewModels>();
				if (circuitsViewModels != null) {
					var circuitViewModel = circuitsViewModels.GetViewModelWithId(c.Id);
					if (circuitViewModel != null) {
						// Downloading is shown as the inverse of cached, so a circuit still
						// waiting on its other archive remains marked as downloading.
						circuitViewModel.IsDownloadingResources = !c.Cached;
						circuitViewModel.CircuitCached = c.Cached;
						circuitViewModel.PreloadViewModel.CircuitCached = c.Cached;
					}
				}

			}

		}

	}

}
