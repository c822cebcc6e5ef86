using Newtonsoft.Json;
using SQLite;
using SharpKml.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirivan.Mobile.Toolkit;
using System.Runtime.Serialization;
using ActiveRecord.Mobile;
using System.Threading;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using i18nNet;
using System.Reactive;

namespace Mirivan.Mobile.eCommunity
{	
    /// <summary>
    /// Represent an island tour circuit.
    /// </summary>
	[DataContract]
    [ActiveDatabase("ActiveDatabase.ECommunity")]
    [Table("circuits")]
    public class Circuit: ActiveModel<Circuit>, ICircuit, IEntity, Geolocalizable, IGeolocalizable
	{
        List<Step> _steps;
        EncyclopediaFolder _encyclopedia;
        Step _currentStep;
        CVColor _foregroundColor;
        CVColor _backgroundColor;
        CVColor _backgroundColor2;

        /// <summary>
        /// Gets the path of the tiles folder for a circuit.
        /// </summary>
        /// <returns>The tiles directory.</returns>
        /// <param name="circuitId">Circuit identifier.</param>
        public static String GetTilesDirectory(String circuitId)
        {
            return Path.Combine (MobileDirectory.AppCacheDirectory, "tiles", circuitId);
        }

        /// <summary>
        /// Gets the resources download zip path for a circuit.
        /// </summary>
        /// <returns>The resources download zip path.</returns>
        /// <param name="circuitId">Circuit identifier.</param>
        public static String GetResourcesDownloadZipPath(String circuitId)
        {
            return Path.Combine (MobileDirectory.AppTemporaryDirectory, "resources", circuitId + ".zip");
        }

        /// <summary>
        /// Gets the tiles download zip path for a circuit.
        /// </summary>
        /// <returns>The tiles download zip path.</returns>
        /// <param name="circuitId">Circuit identifier.</param>
        public static String GetTilesDownloadZipPath(String circuitId)
        {
            return Path.Combine (MobileDirectory.AppTemporaryDirectory, "tiles", circuitId + ".zip");
        }

        #region Properties

        /// <summary>
        /// The circuit id.
        /// </summary>
        [PrimaryKey]
        [DataMember(Name = "id")]
		public String Id { get; set; }

        /// <summary>
        /// The circuit title.
        /// </summary>
        [DataMember(Name = "title")]
        public String Title { get; set; }

        /// <summary>
        /// True if circuit has a map tiles.
        /// </summary>
        [DataMember(Name = "has_tiles")]
        public Boolean HasTiles { get; set; }

		/// <summary>
		/// The circuit area.
		/// </summary>
		[DataMember(Name = "area")]
        public String Area { get; set; }

        /// <summary>
        /// The circuit description
        /// </summary>
        [DataMember(Name = "description")]
        public String Description { get; set; }

        /// <summary>
        /// The circuit distance
        /// </summary>
        [DataMember(Name = "distance")]
        public Int32? Distance { get; set; }

        /// <summary>
        /// Show distance for each steps?
        /// </summary>
        [DataMember(Name = "show_distance_for_each_step")]
        public Boolean ShowDistanceForEachStep { get; set; }

        /// <summary>
        /// The circuit chapo
        /// </summary>
        [DataMember(Name = "chapo")]
        public String Chapo { get; set; }

        /// <summary>
        /// The circuit credits
        /// </summary>
        [DataMember(Name = "credits")]
        public String Credits { get; set; }

        /// <summary>
        /// Should manage score
        /// </summary>
        [DataMember(Name = "manage_score")]
        public Boolean ManageScore { get; set; }

        /// <summary>
        /// Lock steps.
        /// </summary>
        [DataMember(Name = "lock_steps")]
        public Boolean LockSteps { get; set; }

		/// <summary>
		/// The circuit paved percent
		/// </summary>
		[DataMember(Name = "paved_percent")]
		public Int32? PavedPercent { get; set; }

        /// <summary>
        /// The circuit theme
        /// </summary>
        [DataMember(Name = "theme")]
        public String Theme { get; set; }

        /// <summary>
        /// The circuit type
        /// </summary>
        [DataMember(Name = "type")]
        public CircuitType Type { get; set; }

		/// <summary>
		/// The circuit thumbnail url
		/// </summary>
		[DataMember(Name = "thumbnail_url")]
		public String ThumbnailUrl { get; set; }

        /// <summary>
        /// The circuit KML url.
        /// </summary>
        [DataMember(Name = "kml_url")]
        public String KmlUrl { get; set; }

        /// <summary>
        /// The circuit longitude of starting point.
        /// </summary>
        [DataMember(Name = "longitude")]
        public Double Longitude { get; set; }

        /// <summary>
        /// The circuit latitude of starting point.
        /// </summary>
        [DataMember(Name = "latitude")]
        public Double Latitude { get; set; }

        /// <summary>
        /// The circuit resources size.
        /// </summary>
        [DataMember(Name = "resources_size")]
        public Int64 ResourcesSize { get; set; }

        /// <summary>
        /// The foreground color in Hexadecimal. 
        /// </summary>
        [DataMember(Name = "foreground_color")]
        public String ForegroundHexColor { get; set; }

        /// <summary>
        /// The background color in Hexadecimal.
        /// </summary>
        [DataMember(Name = "background_color")]
        public String BackgroundHexColor { get; set; }

        /// <summary>
        /// The background color 2 in Hexadecimal.
        /// </summary>
        [DataMember(Name = "background_color_2")]
        public String BackgroundHexColor2 { get; set; }

        /// <summary>
        /// The locomotion mode.
        /// </summary>
        [DataMember(Name = "locomotion_mode")]
        public LocomotionModeType LocomotionMode { get; set; }

        /// <summary>
        /// The duration.
        /// </summary>
        [DataMember(Name = "duration")]
        public Int32 Duration { get; set; }

        /// <summary>
        /// The difficulty.
        /// </summary>
        [DataMember(Name = "difficulty")]
        public Int32 Difficulty { get; set; }

        /// <summary>
        /// The difference in height.
        /// </summary>
        [DataMember(Name = "difference_in_height")]
        public Int32? DifferenceInHeight { get; set; }

        /// <summary>
        /// The circuit is featured ?
        /// </summary>
        [DataMember(Name = "featured")]
        public Boolean Featured { get; set; }

        /// <summary>
        /// The last update time
        /// </summary>
        [DataMember(Name = "last_update_time")]
        public int LastUpdateTime { get; set; }

        /// <summary>
        /// The logo url
        /// </summary>
        [DataMember(Name = "logo_url")]
        public String LogoUrl { get; set; }

        /// <summary>
        /// The Circuit is in Beta State
        /// </summary>
        [DataMember(Name = "beta")]
        public Boolean Beta { get; set; }

        #region Unlock Game configuration

        /// <summary>
        /// The circuit Unlock QR Code
        /// </summary>
        [DataMember(Name = "unlock_qrcode")]
        public String UnlockQRCode { get; set; }

        /// <summary>
        /// The circuit Unlock NFC
        /// </summary>
        [DataMember(Name = "unlock_nfc")]
        public String UnlockNFC { get; set; }

        /// <summary>
        /// The circuit Unlock BLE
        /// </summary>
        [DataMember(Name = "unlock_ble")]
        public String UnlockBLE { get; set; }

        #endregion

        /// <summary>
        /// The circuit pictures
        /// </summary>
        [Ignore]
        [DataMember(Name = "gallery")]
        public List<String> Gallery { get; set; }
        [IgnoreDataMember]
        public String GalleryAsString
        {
            get
            {
                // This string is the stored column, because Gallery itself is marked Ignore. The
                // list is saved as a JSON array, for example ["a.jpg","b.jpg"].
                return Gallery != null ? JsonConvert.SerializeObject(Gallery) : null;
            }
            set
            {
                // A null or empty value leaves Gallery untouched rather than clearing it.
                if (!String.IsNullOrEmpty(value))
                {
                    Gallery = JsonConvert.DeserializeObject<List<String>>(value);
                }
            }
        }

        /// <summary>
        /// The circuit author(s)
        /// </summary>
        [Ignore]
        [DataMember(Name = "author")]
        public Author Author { get; set; }

        /// <summary>
        /// This string is the stored column for the ignored Author property. It holds the author as
        /// JSON.
        /// </summary>
        public String AuthorAsString
        {
            get
            {
                return Author != null ? JsonConvert.SerializeObject(Author) : null;
            }
            set
            {
                // Unlike GalleryAsString, an empty value resets Author to null.
                Author = !String.IsNullOrEmpty(value) ? JsonConvert.DeserializeObject<Author>(value) : null;
            }
        }

        /// <summary>
        /// Circuit type as I18 N key
        /// </summary>
        [Ignore]
        [IgnoreDataMember]
        public String TypeAsI18NKey
        {
            get
            {
                switch (Type)
                {
                    case CircuitType.CountrySide:
                        return "circuits.types.country_side";
                    case CircuitType.Cartography:
                        return "circuits.types.cartography";
                    case CircuitType.Cloud:
                        return "circuits.types.cloud";
                    case CircuitType.Forest:
                        return "circuits.types.forest";
                    case CircuitType.Mountain:
                        return "circuits.types.mountain";
                    case CircuitType.City:
                        return "circuits.types.city";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Circuit locomotion mode as string
        /// </summary>
        [Ignore]
        [IgnoreDataMember]
        public String LocomotionModeAsString
        {
            get
            {
                return LocomotionMode.ToString().Translate();
            }
        }

        /// <summary>
        /// List of steps.
        /// </summary>
        [Ignore]
        [IgnoreDataMember]
        public List<Step> Steps
        {
            get
            {
                if (_steps == null)
                {
                    // Loaded once and cached. Steps added to or removed from the database later
                    // are not seen by this instance. The list is sorted by Order, and GetRoute
                    // relies on that ordering.
                    _steps = Step.Where(step => step.CircuitId == this.Id).OrderBy(s => s.Order).ToList();
                }
                return _steps;
            }
        }

        /// <summary>
        /// The circuit encyclopedia.
        /// </summary>
        [Ignore]
        [IgnoreDataMember]
        public EncyclopediaFolder Encyclopedia
        {
            get
            {
                if (_encyclopedia == null)
                {
                    try
                    {
                        // Takes the first folder linked to this circuit. On a query error the
                        // field stays null, so the next access queries again.
                        _encyclopedia = EncyclopediaFolder.Where(f => f.CircuitId == this.Id).FirstOrDefault();

                    }
                    catch (Exception)
                    {
                        //Not serious error, the user just cannot read the Encyclopedia
                    }
                }
                return _encyclopedia;
            }
        }

        /// <summary>
        /// The current Step
        /// </summary>
        [Ignore]
        [IgnoreDataMember]
        public Step CurrentStep
        {
            get
            {
                // Reloads only when CurrentStepId points to a different step. If CurrentStepId is
                // set back to null, the previously cached step is still returned.
                if (CurrentStepId != null && (_currentStep == null || _currentStep.Id != CurrentStepId))
                {
                    _currentStep = Step.Find(CurrentStepId);
                }
                return _currentStep;
            }
        }
        
        #region Colors

        /// <summary>
        /// The Circuit foreground color.
        /// </summary>
        [Ignore]
        [IgnoreDataMember]
        public CVColor ForegroundColor
        {
            get
            { 
                if (_foregroundColor == null)
                {
                    // Computed on first access and cached. Changing ForegroundHexColor afterwards
                    // does not change the result. Black is used when the hex value cannot be
                    // turned into a colour.
                    _foregroundColor = CVColor.ColorFromHex(ForegroundHexColor, CVColorFormat.Default)?? CVColor.BlackColor;
                }
                return _foregroundColor; 
            }
        }

        /// <summary>
        /// The Circuit background color.
        /// </summary>
        [Ignore]
        [IgnoreDataMember]
        public CVColor BackgroundColor
        {
            get
            {
                if (_backgroundColor == null)
                {
					// Same caching as ForegroundColor. White is used when BackgroundHexColor
					// yields no colour.
					_backgroundColor = CVColor.ColorFromHex(BackgroundHexColor, CVColorFormat.Default)?? CVColor.WhiteColor;
                }
                return _backgroundColor; 
            }
        }

        /// <summary>
        /// The Circuit background color 2.
        /// </summary>
        [Ignore]
        [IgnoreDataMember]
        public CVColor BackgroundColor2
        {
            get
            {
                if (_backgroundColor2 == null)
                {
					// Same caching. White is used when BackgroundHexColor2 yields no colour.
					_backgroundColor2 = CVColor.ColorFromHex(BackgroundHexColor2, CVColorFormat.Default)?? CVColor.WhiteColor;
                }
                return _backgroundColor2; 
            }
        }

        #endregion

        /// <summary>
        /// Id of the current step.
        /// </summary>
        [IgnoreDataMember]
        public string CurrentStepId { get; set; }

        #region Model

        /// <summary>
        /// Creation date
        /// </summary>
        [IgnoreDataMember]
        public DateTime CreatedAt { get; protected set; }

        /// <summary>
        /// Update date
        /// </summary>
        [IgnoreDataMember]
        public DateTime UpdatedAt { get; protected set; }

        #endregion

        #region Android specific properties

        /// <summary>
        /// Is the circuit cached for offline browsing.
        /// </summary>
        [IgnoreDataMember]
        public Boolean Cached { get; set; }

        /// <summary>
        /// The ID of the zip wanted to download from Android's DownloadManager.
        /// </summary>
        [IgnoreDataMember]
        [Ignore]
        public long AndroidZipDownloadId
        {
            get
            {
                // The key is the circuit id followed by a fixed suffix, giving one entry per
                // circuit. -1 means no download id has been stored.
                return CVUserPreferences.Instance.GetLongForKey(Id + "android_zip_dl_id", -1);
            }
            set
            {
                CVUserPreferences.Instance.SetValueForKey(Id + "android_zip_dl_id", value);
            }
        }

        /// <summary>
        /// The ID of the tiles wanted to download from Android's DownloadManager.
        /// </summary>
        [IgnoreDataMember]
        [Ignore]
        public long AndroidTilesDownloadId
        {
            get
            {
                // Same per-circuit key scheme as AndroidZipDownloadId. -1 means no tiles download
                // is recorded.
                return CVUserPreferences.Instance.GetLongForKey(Id + "android_tiles_dl_id", -1);
            }
            set
            {
                CVUserPreferences.Instance.SetValueForKey(Id + "android_tiles_dl_id", value);
            }
        }

        #endregion

        /// <summary>
        /// Returns true if the circuit has a non empty encyclopedia.
        /// </summary>
        [IgnoreDataMember]
        public Boolean HasEncyclopedia
        {
            get
            {
                // Reading this triggers the lazy loads of the folder, its subfolders and its
                // actions. A folder with no subfolders and no actions counts as no encyclopedia.
                return Encyclopedia != null && (Encyclopedia.Subfolders.Count > 0 || Encyclopedia.Actions.Count > 0);
            }
        }

        /// <summary>
        /// Location
        /// </summary>
        public CVLocationCoordinate2D Coordinate
        {
            get
            {
                return new CVLocationCoordinate2D(Latitude, Longitude);
            }
        }
        #endregion

        #region Routing

        /// <summary>
        /// Gets the route.
        /// </summary>
        /// <returns>The route.</returns>
        /// <param name="fromStepId">From step identifier.</param>
        /// <param name="toStepId">To step identifier.</param>
        public IEnumerable<Step> GetRoute(String fromStepId, String toStepId, Boolean includeFromAndToSteps = true)
		{
            // Stays null when either step id is not found among Steps. Callers get null, not an
            // empty sequence.
            IEnumerable<Step> route = null;

			var fromStep = Steps.FirstOrDefault(s => s.Id == fromStepId);
			if (fromStep != null)
			{
				var toStep = Steps.FirstOrDefault(s => s.Id == toStepId);
				if (toStep != null)
				{
					var fromOrder = fromStep.Order;
					var toOrder = toStep.Order;

					// Both ends are inclusive. For example, orders 2 to 4 give the steps with
					// orders 2, 3 and 4. When fromOrder is greater than toOrder, the result is
					// empty.
					var unsortedRoute = Steps.Where (s => s.Order >= fromOrder && s.Order <= toOrder);
					// Starting from the highest-ordered step replaces the range with just the two
					// steps, highest order first. This lets a route run back from the last step.
					if (fromOrder == Steps.Max (step => step.Order))
					{
						unsortedRoute = Steps.Where (step => step.Id == toStepId || step.Id == fromStepId).OrderByDescending(step => step.Order);
					}
                    
                    if (!includeFromAndToSteps)
                    {
                        // Filters by step type only: every step that is not Guidance is dropped.
                        // The end steps are kept if they are Guidance steps.
                        route = unsortedRoute.Where(s => s.Type == StepType.Guidance); 

                    }
                    else
                    {
                        route = unsortedRoute;
                    }
				}
			}
            return route;
		}

		#endregion

        #region Getting KML content

        /// <summary>
        /// Gets the kml file.
        /// </summary>
        /// <returns>The kml file.</returns>
        /// <param name="fromCache">If set to <c>true</c> from cache.</param>
        /// <param name="ct">Ct.</param>
        public IObservable<KmlFile> GetKmlFile(bool fromCache, CancellationToken ct)
        {
            IObservable<KmlFile> observable;
            if (fromCache)
            {
                observable = LoadKmlFileFromCache();
            }
            else
            {
                // The cache load is given to RecoverElseRethrow as the recovery path when the
                // network load fails.
                observable = LoadKmlFromNetwork(ct).RecoverElseRethrow(() => LoadKmlFileFromCache());
            }
            return observable;
        }

        /// <summary>
        /// Determines whether this instance has cached kml file.
        /// </summary>
        /// <returns><c>true</c> if this instance has cached kml file; otherwise, <c>false</c>.</returns>
        public Boolean HasCachedKmlFile()
        {
            return File.Exists(GetCachePathForKmlFile());
        }

        #endregion

        #region Cache

        /// <summary>
        /// Deletes the cache.
        /// </summary>
        public void DeleteCache()
        {
            // Only gallery, thumbnail and step resources are removed. The cached KML file is not
            // part of GetResources, so it survives this call. Missing files are logged and
            // skipped.
            GetResources().Select(url => CVCache.SharedCache.CachePathForUrl(url)).ForEach(cachePath => {
                if (File.Exists(cachePath))
                {
                    File.Delete(cachePath);
                    CVLog.Debug("Delete file " + cachePath);
                }
                else
                {
                    CVLog.Debug("File does not exist " + cachePath);
                }
            });
            // The flag is saved right away so the stored state matches the files that were
            // deleted.
            Cached = false;
            this.Save();
        }

        #endregion

        #region Hooks

        protected override void BeforeSave()
        {
            DateTime now = DateTime.Now;
            // CreatedAt is set only on the first save. Every later save refreshes only UpdatedAt.
            if (CreatedAt == default(DateTime))
            {
                CreatedAt = now;
            }
            UpdatedAt = now;
            base.BeforeSave();
        }

        #endregion

        #region Private

        String GetCachePathForKmlFile()
        {
            return CVCache.SharedCache.CachePathForUrl(KmlUrl);
        }

        IEnumerable<String> GetResources()
        {
            var resources = new List<String>();
            if (Gallery != null)
            {
                resources.AddRange(Gallery);
            }
            resources.Add(ThumbnailUrl);
            resources.AddRange(Steps.SelectMany(step => step.GetResources()));
            // Null URLs are dropped and duplicates merged, so each cache file is handled only
            // once.
            return resources.WhereNotNull().Distinct();
        }

        protected override void BeforeDeletion()
        {
            base.BeforeDeletion();
            // Cached files are removed whenever the circuit is deleted. This loads Steps from the
            // database first, so the steps must still exist at this point.
            DeleteCache();
        }

        /// <summary>
        /// Loads the kml file from network.
        /// </summary>
        /// <returns>The kml file from network.</returns>
        IObservable<KmlFile> LoadKmlFromNetwork(CancellationToken ct)
        {
            // Throws when no ITourClient is registered. Only the KmlFile item of the downloaded
            // tuple is passed on.
            return DI.GetService<ITourClient>().ThrowIfNull("No ITourClient found in DI.").DownloadKmlForCircuit(Id, false, ct).Select(t => t.Item1);
        }

        /// <summary>
        /// Loads the kml file from cache.
        /// </summary>
        /// <returns>The kml file from cache.</returns>
        IObservable<KmlFile> LoadKmlFileFromCache()
        {
            // The file is read synchronously on each subscription. Nothing can be cancelled, so
            // Disposable.Empty is returned.
            return Observable.Create<KmlFile>(o =>
            {
                var cachePath = GetCachePathForKmlFile();
                if (File.Exists(cachePath))
                {
                    try
                    {
                        using (var fileStream = new FileStream(cachePath, FileMode.Open))
                        {
                            var kmlFile = KmlFile.Load(fileStream);
                            o.OnNext(kmlFile);
                            o.OnCompleted();
                        }
                    }
                    catch (Exception e)
                    {
                        // A file that fails to parse is deleted, so later loads do not keep
                        // failing on it. A later load then reports FileNotFoundException instead.
                        File.Delete(cachePath);
                        o.OnError(new CVHumanException(e)
                            {
                                LocalizedDescription = ErrorMessages.KmlFileLoadErrorKey.Translate(),
                                Source = String.Format("Invalid KML path : {0}", cachePath),
                            });
                    }
                }
                else
                {
                    // A missing cache file produces FileNotFoundException. This is the error a
                    // caller sees when both the network and the cache fail.
                    o.OnError(new FileNotFoundException());
                }
                return Disposable.Empty;
            });
        }

        #endregion

        #region ICircuit

        /// <summary>
        /// IEntity.Save is implemented explicitly by forwarding to the ActiveModel save. That save
        /// runs the BeforeSave hook.
        /// </summary>
        bool IEntity.Save()
        {
            return this.Save();
        }

        #endregion
    }
}
