/*
 * Seeds the app-resources directory from packaged Android assets and keeps the stored AppResources
 * record in step with a JSON configuration. Import copies each file from the "bundle-pad" or
 * "bundle" asset folder, skipping files already present. It then creates the resources record from
 * the bundled config.json, but only when none is stored yet. Records built from bundled data get a
 * default UpdatedAt, while others get the current time. Two small helpers build paths inside the
 * resources directory and pick a fallback path.
 */
using Newtonsoft.Json;
using System.IO;
using Android.Content.Res;
using Mirivan.Mobile.Toolkit;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Mirivan.Mobile.eCommunity
{
    public static class CVAppResourcesUtil
    {
        public const string EmbeddedAppResourcesDirectoryName = "EmbeddedAppResources";

        public static void ImportResourcesFromAppBundle()
        {
            var bundleDestPath = MobileDirectory.AppResourcesDirectory;
            var assets = AndroidContext.SharedContext.Assets;
            var bundlePath = Device.IsPad() 
                            ? "bundle-pad" 
                            : "bundle";

            // Asset names are listed relative to the folder, so the folder is prefixed again to
            // open each one.
            var sourceFiles = assets
                .List(bundlePath)
                .Select(filePath => Path.Combine(bundlePath, filePath));
            sourceFiles.ForEach(
                filePath =>
                {
                    var destinationFile = Path.Combine(
                                                       bundleDestPath,
                                                       Path.GetFileName(filePath)
                    );
                    CVLog.Debug(filePath);

                    // Existing files are never overwritten, so files already in the directory win
                    // over the packaged copies.
                    if (!File.Exists(destinationFile))
                    {
                        using (var assetStream = assets.Open(filePath))
                        using (var fileStream = new FileStream(destinationFile, FileMode.OpenOrCreate))
                        {
                            assetStream.CopyTo(fileStream);
                        }
                    }
                }
            );

            var configJsonPath = Path.Combine(bundleDestPath, "config.json");
            // Only an empty store is seeded, so a stored record is never replaced by the bundled
            // config.
            if (AppResources.Count() == 0 && File.Exists(configJsonPath))
            {
                CreateAppResourcesFromJson(
                                           File.ReadAllText(configJsonPath),
                                           true
                );
            }
        }

        public static AppResources CreateAppResourcesFromJson(string json, bool fromEmbeddedResources = false)
        {
            // Deserialization runs before DeleteAll, so JSON that fails to parse throws and leaves
            // the stored records untouched.
            var appResources = JsonConvert.DeserializeObject<AppResources>(json);

            AppResources.DeleteAll();
            // A default UpdatedAt marks bundled data as never refreshed, which makes
            // CVAppSettings.ShouldNavigateToSplashScreen return true on the next check.
            appResources.UpdatedAt = fromEmbeddedResources
                                     ? default(DateTime)
                                     : DateTime.Now;
            appResources.Save();

            return appResources;
        }
            
        public static string PathFromFileName(string fileName)
        {
            return Path.Combine(MobileDirectory.AppResourcesDirectory,
                                fileName);
        }

        /// <summary>
        /// Returns path when a file exists there; otherwise it returns fallbackPath without
        /// checking whether that one exists.
        /// </summary>
        public static string CheckPathExists(string path, string fallbackPath)
        {
            string newPath = path;
            if (!File.Exists(path))
            {
                newPath = fallbackPath;
            }

            return newPath;
        }
    }
}
