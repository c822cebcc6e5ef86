/*
 * Supplies the app's storage folders, all under an ecommunity folder in the app's external files
 * directory. Each main getter builds its path and creates the folder on every read, so callers
 * receive a folder that exists. Tiles and offline forms are subfolders of resources that are only
 * named, not created.
 */
using System.IO;

using Android.Content;

namespace Mirivan.Mobile.Toolkit
{
    public static class MobileDirectory
    {
        /// <summary>
        /// Read once, before the class's first use, from the shared context's external files
        /// directory.
        /// </summary>
        private static string BaseDirectory = AndroidContext.SharedContext.GetExternalFilesDir(null).AbsolutePath;

        public static string AppDocumentsDirectory
        {
            get
            {
                // Directory.CreateDirectory does nothing when the folder exists, so repeated reads
                // cost only that file-system check.
                var directory = Path.Combine(BaseDirectory, "ecommunity", "documents");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public static string AppDatabasesDirectory
        {
            get
            {
                var directory = Path.Combine(BaseDirectory, "ecommunity", "databases");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public static string AppTemporaryDirectory
        {
            get
            {
                var directory = Path.Combine(BaseDirectory, "ecommunity", "tmp");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public static string AppCacheDirectory
        {
            get
            {
                var directory = Path.Combine(BaseDirectory, "ecommunity", "cache");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public static string AppResourcesDirectory
        {
            get
            {
                var directory = Path.Combine(BaseDirectory, "ecommunity", "resources");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public static string AppTilesDirectory { 
            get {
                // Reading AppResourcesDirectory creates the resources folder, but creating the
                // tiles folder itself is left to the caller.
                return Path.Combine(AppResourcesDirectory, "tiles");
            }
        }

        public static string AppOfflineFormsDirectory { 
            get {
                return Path.Combine(AppResourcesDirectory, "offline_forms");
            }
        }

        public static string AppBundleDirectory
        {
            get
            {
                // Always null.
                return null;
            }
        }
    }
}
