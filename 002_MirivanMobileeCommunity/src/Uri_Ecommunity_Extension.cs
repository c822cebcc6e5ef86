/*
 * Extensions that recognise ecommunity URIs and map them to local files. App resource and cache
 * URIs are resolved inside their own app directories, and only existing files are returned. Other
 * URIs are looked up in the shared HTTP cache. Each call to ECommunityInfo parses the URI again.
 */
using System;
using System.IO;
using Mirivan.Mobile.Toolkit;
using System.Web;


namespace Mirivan.Mobile.eCommunity
{
    public static class Uri_Ecommunity_Extension
    {
        public static bool IsECommunity(this Uri This)
        {
            return This.MatchScheme("ecommunity");
        }
        public static bool IsECommunityAppResourcesFile(this Uri This)
        {
            bool ret = false;
            if (IsECommunity(This))
            {
                ret = ECommunityInfo(This).AppResourcesFile;
            }

            return ret;
        }

        public static ECommunityUriInfo ECommunityInfo(this Uri This)
        {
            return ECommunityUriInfo.ParseUri(This);
        }

        /// <summary>
        /// Returns a local file path for the URI, or null when no file exists or the resolved path
        /// falls outside its base directory.
        /// </summary>
        public static string CachedPath(this Uri This)
        {
            string ret = null;

            if (IsECommunity(This))
            {
                ECommunityUriInfo info = ECommunityInfo(This);

                if (info.AppResourcesFile && info.AppResourcesFileName != null)
                {
                    // The file name is URL-decoded because the parser keeps the encoded path.
                    // Path.Combine returns the second argument when it is absolute, which the
                    // containment check below catches.
                    var resourcePath = System.IO.Path.Combine(MobileDirectory.AppResourcesDirectory,HttpUtility.UrlDecode(info.AppResourcesFileName));

                    if (IsInsideDirectory(MobileDirectory.AppResourcesDirectory, resourcePath) && File.Exists(resourcePath))
                    {
                        ret = resourcePath;
                    }
                }else if(info.CacheFile)
                {
                    var resourcePath = System.IO.Path.Combine(MobileDirectory.AppCacheDirectory,HttpUtility.UrlDecode(info.CacheFileName));
                    CVLog.Debug("CachePath " + resourcePath);
                    // Example: a cache name of ..%2Fx decodes to ../x, resolves outside the cache
                    // directory, and gives null.
                    if (IsInsideDirectory(MobileDirectory.AppCacheDirectory, resourcePath) && File.Exists(resourcePath))
                    {
                        ret = resourcePath;
                    }

                }
            }
            else
            {
                // Non-ecommunity URIs are decoded before the cache lookup, so the cache key uses
                // the decoded text.
                string path = CVCache.SharedCache.CachePathForUrl(HttpUtility.UrlDecode(This.ToString()));

                if (File.Exists(path))
                {
                    ret = path;
                }
            }

            return ret;
        }

        /// <summary>
        /// Normalises both paths with GetFullPath, resolving "..", before comparing prefixes
        /// ordinally. An empty base means the current directory.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            try
            {
                var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
                // The trailing separator stops a base of /res from matching /resources/file.
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                var fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(basePath, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                // GetFullPath throws on invalid paths; such input counts as outside.
                return false;
            }
        }
    }
}
