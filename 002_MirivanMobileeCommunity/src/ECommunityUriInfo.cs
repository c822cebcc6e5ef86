/*
 * Turns a URI with the "ecommunity" scheme into a set of flags and ids that tell the app which
 * screen or resource it points to. ParseUri selects one case from the URI host, compared
 * case-insensitively: settings, home, credits, QR code, favourites, app resource file, cache file,
 * contextual action, circuits, post card, like factory or offline forms. Any other host is read as
 * a "services" or "forms" path. Query parameters are read at the end whichever case applied.
 * Uri_Ecommunity_Extension uses the file-name results to find local files.
 */
using System;
using System.Collections.Specialized;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// Provides parsed info from ECommunity Uri
    /// </summary>
    public class ECommunityUriInfo
    {
        /// <summary>
        /// ECommunity protocol
        /// </summary>
        public const string ECommunityProtocol = "ecommunity";

        /// <summary>
        /// Paths for ECommunity uri.
        /// </summary>
        public static class Paths
        {
            /// <summary>
            /// QR code
            /// </summary>
            public const string QRCode = "flash_qrcode";

            /// <summary>
            /// Settings
            /// </summary>
            public const string Settings = "settings";

            /// <summary>
            /// Credits
            /// </summary>
            public const string Credits = "credits";

            /// <summary>
            /// Favourites
            /// </summary>
            public const string Favourites = "favourites";

            /// <summary>
            /// App resources
            /// </summary>
            public const string AppResources = "app_resources";

            /// <summary>
            /// Cache
            /// </summary>
            public const string Cache = "cache";

            /// <summary>
            /// Post card
            /// </summary>
            public const string PostCard = "post_card";

            /// <summary>
            /// Like factory
            /// </summary>
            public const string LikeFactory = "like_factory";

            /// <summary>
            /// Circuits
            /// </summary>
            public const string Circuits = "circuits";

            /// <summary>
            /// Contextual data
            /// </summary>
            public const string Contextual = "this";

            /// <summary>
            /// Services
            /// </summary>
            public const string Services = "services";

            /// <summary>
            /// Items
            /// </summary>
            public const string Items = "items";

            /// <summary>
            /// Forms
            /// </summary>
            public const string Forms = "forms";

            /// <summary>
            /// Home
            /// </summary>
            public const string Home = "home";

            /// <summary>
            /// Offline forms
            /// </summary>
            public const string OfflineForms = "offline_forms";
        }

        /// <summary>
        /// Queries for ECommunity uri
        /// </summary>
        private static class Query
        {
            /// <summary>
            /// Replace current screen - Nav stack: go back, replace screen, navigate
            /// </summary>
            public const string ReplaceCurrentScreen = "replace_current_screen";

            /// <summary>
            /// Read as a boolean with bool.TryParse, so a malformed value gives false rather than
            /// an error.
            /// </summary>
            public const string ForceRefresh = "force_refresh";
        }

        /// <summary>
        /// Gets ServiceId
        /// </summary>
        /// <value>The ServiceId</value>
        public string ServiceId { get; private set; }

        /// <summary>
        /// Gets the item id
        /// </summary>
        /// <value>The item id</value>
        public string ItemId { get; private set; }

        /// <summary>
        /// Gets the circuit id
        /// </summary>
        /// <value>The circuit id</value>
        public string CircuitId { get; private set; }

        /// <summary>
        /// Get or set the form id
        /// </summary>
        /// <value>The form id</value>
        public string FormId { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Mirivan.Mobile.eCommunity.ECommunityUriInfo"/> replaces the current screen in the navigation stack
        /// </summary>
        /// <value><c>true</c> if replace current screen; otherwise, <c>false</c>.</value>
        public bool ReplaceCurrentScreen { get; private set; }

        /// <summary>
        /// Has a public setter, unlike most flags, so callers can force a refresh on a URI that did
        /// not ask for one.
        /// </summary>
        public bool ForceRefresh { get; set; }

        public bool Settings { get; private set; }

        public bool QRCode { get; private set; }

        public bool Credits { get; private set; }

        public bool Favourites { get; private set; }

        public bool PostCard { get; private set; }

        public bool LikeFactory { get; private set; }

        public bool AppResourcesFile { get; private set; }

        public bool Home { get; private set; }

        public bool CacheFile { get; private set; }

        public bool Circuits { get; private set; }

        /// <summary>
        /// Set only when the app_resources path has exactly one segment after the host; still
        /// URL-encoded.
        /// </summary>
        public string AppResourcesFileName { get; private set; }

        public string CacheFileName { get; private set; }

        public bool OfflineForms { get; private set; }

        public bool IsContextual { get; private set; }

        public ECommunityUriContextualAction ContextualAction { get; private set; }

        /// <summary>
        /// Starts as an empty collection and is replaced by the parsed query when ParseUri succeeds
        /// in reading it.
        /// </summary>
        public NameValueCollection Params { get; set; }

        public ECommunityUriInfo(string serviceId = null, string itemId = null)
        {
            ServiceId = serviceId;
            ItemId = itemId;
            Params = new NameValueCollection();
        }

        /// <summary>
        /// Parses the given uri and returns a ECommunityUriInfo instance.
        /// </summary>
        /// <returns>An instance of ECommunityUriInfo with parsed properties</returns>
        /// <param name="uri">Uri to parse</param>
        public static ECommunityUriInfo ParseUri(Uri uri)
        {
            // Only URIs with the ecommunity scheme are parsed; all others give null.
            bool ecomURI = uri.IsECommunity();
            if (!ecomURI)
            {
                return null;
            }

            ECommunityUriInfo info = new ECommunityUriInfo();
            string absoluteUri = uri.AbsoluteUri;

            try
            {
                // A query that fails to parse is ignored, so Params stays the empty collection
                // from the constructor.
                info.Params = uri.ParseQuery();
            }
            catch (Exception)
            {
            }
                
            if (uri.Host.Equals(Paths.Settings, StringComparison.InvariantCultureIgnoreCase))
            {
                info.Settings = true;
            }
            else if (uri.Host.Equals(Paths.Home, StringComparison.InvariantCultureIgnoreCase))
            {
                info.Home = true;
            }
            else if (uri.Host.Equals(Paths.Credits, StringComparison.InvariantCultureIgnoreCase))
            {
                info.Credits = true;
            }
            else if (uri.Host.Equals(Paths.QRCode, StringComparison.InvariantCultureIgnoreCase))
            {
                info.QRCode = true;
            }
            else if (uri.Host.Equals(Paths.Favourites, StringComparison.InvariantCultureIgnoreCase))
            {
                info.Favourites = true;
            }
            else if (uri.Host.Equals(Paths.AppResources, StringComparison.InvariantCultureIgnoreCase))
            {
                info.AppResourcesFile = true;
                var components = GetHostAndPathComponentsFromUri(uri);

                if (components.Length == 2)
                {
                    info.AppResourcesFileName = components[1];
                }
            }
            else if (uri.Host.Equals(Paths.Cache, StringComparison.InvariantCultureIgnoreCase))
            {
                info.CacheFile = true;
                var fileName = absoluteUri.Replace("ecommunity://cache/", "");
                info.CacheFileName = fileName;
            }
            else if (uri.Host.StartsWith(Paths.Contextual, StringComparison.InvariantCultureIgnoreCase))
            {
                info.IsContextual = true;
                // Example: host this.route splits to ["this", "route"] and gives Route. A bare
                // "this" host leaves ContextualAction at its default.
                var components = uri.Host.Split('.');

                if (components.Length >= 2)
                {
                    var actionStr = components[1];
                    info.ContextualAction = ContextualActionFromString(actionStr);
                }
            }
            else if(uri.Host.Equals(Paths.Circuits, StringComparison.InvariantCultureIgnoreCase))
            {
                var components = GetHostAndPathComponentsFromUri(uri);

                if ((components.Length == 2) && (!String.IsNullOrWhiteSpace(components[components.Length - 1])))
                {
                    info.CircuitId = components[1];
                    // no need to do anything else, circuit id found
                }
                else
                {
                    info.Circuits = true;
                }
            }
            else if(uri.Host.Equals(Paths.PostCard, StringComparison.InvariantCultureIgnoreCase))
            {
                info.PostCard = true;
            }
            else if(uri.Host.Equals(Paths.LikeFactory, StringComparison.InvariantCultureIgnoreCase))
            {
                info.LikeFactory = true;
            }
            else if (uri.Host.Equals(Paths.OfflineForms, StringComparison.InvariantCultureIgnoreCase))
            {
                info.OfflineForms = true;
            }
            else
            {
                var components = GetHostAndPathComponentsFromUri(uri);

                if (components.Length >= 2)
                {
                    var path = components[0];

                    switch (path)
                    {
                        case Paths.Services:
                            info.ServiceId = components[1];

                            if (components.Length >= 4)
                            {
                                info.ItemId = components[3];
                            }
                            break;

                        case Paths.Forms:
                            info.FormId = components[1];
                            break;
                    }
                }
            }
                
            // Runs for every host, so query flags also apply to settings, circuits and the other
            // cases.
            ParseQuery(uri, info);
            return info;
        }

        private static ECommunityUriContextualAction ContextualActionFromString(string actionStr)
        {
            // Case-sensitive; any string not listed, including a different case, maps to Unknown.
            switch (actionStr)
            {
                case "route":
                    return ECommunityUriContextualAction.Route;

                case "map":
                    return ECommunityUriContextualAction.Map;

                case "contact":
                    return ECommunityUriContextualAction.Contact;

                case "add_to_agenda":
                    return ECommunityUriContextualAction.AddToAgenda;

                case "share":
                    return ECommunityUriContextualAction.Share;
                case "skip":
                    return ECommunityUriContextualAction.Skip;
                default:
                    return ECommunityUriContextualAction.Unknown;
            }

        }

        private static void ParseQuery(Uri uri, ECommunityUriInfo info)
        {
            var queries = uri.ParseQuery();

            if (queries.HasKeys())
            {
                if (queries[Query.ReplaceCurrentScreen] != null)
                {
                    // Convert.ToBoolean accepts only "true" or "false" (ignoring case and
                    // surrounding spaces) and throws FormatException otherwise, whereas
                    // force_refresh below falls back to false.
                    info.ReplaceCurrentScreen = Convert.ToBoolean(queries[Query.ReplaceCurrentScreen]);
                }

                if (queries[Query.ForceRefresh] != null)
                {
                    bool val = false;
                    bool.TryParse(queries[Query.ForceRefresh], out val);
                    info.ForceRefresh = val;
                }
            }
        }

        private static string[] GetHostAndPathComponentsFromUri(Uri uri)
        {
            var host = uri.Host;
            // AbsolutePath is still percent-encoded, so the components keep their escapes; callers
            // decode them when building file paths.
            var path = uri.AbsolutePath;
            var hostAndPath = host + path;
            return hostAndPath.Split('/');
        }
    }

}
