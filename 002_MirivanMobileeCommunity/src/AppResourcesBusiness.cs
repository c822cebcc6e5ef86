/*
 * Decides whether the app's remote resources need refreshing, fetches them when the refresh delay
 * has passed, and pushes the result into the design view model and fonts. The age check compares
 * the local record's UpdatedAt with the delay from user preferences, so no HTTP query is made
 * while the data is fresh. A 204 reply only stamps the stored record with the current time. Any
 * other success downloads and unzips the resource archive first, then rebuilds the record from the
 * reply's JSON.
 */
using Mirivan.Mobile.Toolkit;
using System;
using System.Net;
using System.Net.Http;
using ActiveRecord.Mobile;
using System.Threading.Tasks;
namespace Mirivan.Mobile.eCommunity
{
    public static class AppResourcesBusiness
    {
        /// <summary>
        /// Result of UpdateAppResourcesAsync: None when nothing is stored locally and no fetch
        /// succeeded, NotUpToDate when local data exists but no fetch succeeded, UpToDate after a
        /// successful fetch.
        /// </summary>
        public enum AppResourcesStatus
        {
            None,
            UpToDate,
            NotUpToDate
        }

        public static async Task<AppResourcesStatus> UpdateAppResourcesAsync()
        {
            // Stays None only when no local resources exist, and is then overwritten just by a
            // successful fetch.
            var status = AppResourcesStatus.None;

            // Get the local ones
            var appresources = AppResources.GetCurrentResources();

            // Check the time before doing a HTTP query
            DateTime dateForLatest = default(DateTime);
            // With no local record, dateForLatest stays DateTime.MinValue, so the elapsed time
            // below exceeds any realistic delay and a fetch is always attempted.
            if (appresources != null)
            {
                status = AppResourcesStatus.NotUpToDate;
                dateForLatest = appresources.UpdatedAt;
            }

            long dateForLatestAsLongTimestamp = dateForLatest.ToUnixTimestamp();
            TimeSpan refreshDelay = CVUserPreferences.Instance.GetRefreshDelay();


            // Example: with the default 12-hour delay and a record updated 10 hours ago, the check
            // fails and the method returns NotUpToDate without a query.
            if (DateTime.Now - dateForLatest >= refreshDelay)// it's time
            {
                try
                {
                    var response = await AppResourcesClient.Get(dateForLatestAsLongTimestamp);
                    // A 204 counts as success here, so it passes this check and reaches the
                    // NoContent branch.
                    response.EnsureSuccessStatusCode();

                    if (response.StatusCode == HttpStatusCode.NoContent)
                    {
                        status = AppResourcesStatus.UpToDate;
                        appresources = AppResources.GetCurrentResources();
                        appresources.UpdatedAt = DateTime.Now;
                        // The record is saved again after every row is deleted, so only this one
                        // record remains.
                        ActiveRecord.Mobile.ActiveModel<AppResources>.DeleteAll();
                        appresources.Save();
                    }
                    else
                    {
                        // The archive is unpacked before the JSON is parsed, so if the download
                        // throws, the catch below leaves the previous local record in place.
                        await DownloadAndUnzipAppResourcesZip();
                        string json = response.ContentAsString();
                        appresources = CVAppResourcesUtil.CreateAppResourcesFromJson(json, false);
                        // Runs after the new record is created because the keys are read from app
                        // resources.
                        CVAppSettings.SetupAnalyticsAndInsightsKeysFromAppResources();
                        status = AppResourcesStatus.UpToDate;
                    }
                }
                catch (Exception e)
                {
                    // Failures are only logged, and the status keeps whatever value it had before
                    // the fetch.
                    CVLog.Debug("Error appresources " + e.Message + " " + e.StackTrace);
                }
            }

            if (appresources != null)
            {
                IDesignViewModel designVM = DI.GetService<IDesignViewModel>();
                designVM.UpdateWithAppResources(appresources);

                IFonts fonts = DI.GetService<IFonts>();

                // The fonts service may be absent; the design view model is used without such a
                // check.
                if (fonts != null)
                {
                    fonts.SetAppFonts(designVM.Font);
                }

            }

            return status;
        }

        /// <summary>
        /// Writes the archive to a GUID-named file so concurrent or leftover downloads don't
        /// collide, unzips it into the app resources directory, and reloads translations and the
        /// language list so they pick up the new files.
        /// </summary>
        async static Task DownloadAndUnzipAppResourcesZip()
        {
            var response = await AppResourcesClient.GetZip();
            response.EnsureSuccessStatusCode();
            var tempZipPath = System.IO.Path.Combine(MobileDirectory.AppTemporaryDirectory, Guid.NewGuid().ToString() + ".zip");
            var tempZipDir = System.IO.Path.GetDirectoryName(tempZipPath);

            // File.WriteAllBytes does not create missing directories, so the temporary directory
            // is created first.
            if (!System.IO.Directory.Exists(tempZipDir))
            {
                System.IO.Directory.CreateDirectory(tempZipDir);
            }
            byte[] bytes = response.Bytes;
            System.IO.File.WriteAllBytes(tempZipPath, bytes);
            CVZipHelper.Unzip(tempZipPath, MobileDirectory.AppResourcesDirectory);
            i18nNet.i18n.ReloadTranslations();
            DI.GetService<ILanguagesViewModel>().UpdateLanguages();
            System.IO.File.Delete(tempZipPath);
        }
    }

}
