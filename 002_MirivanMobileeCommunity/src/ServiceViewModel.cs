/*
 * Presents a stored Service to the UI. Most members pass straight through to the wrapped service,
 * while Title, Subtitle and Description are translated copies refreshed on each change of the
 * current language. The constructor rejects a null service and resolves the languages view model
 * from DI. It then builds the header, footer and thumbnail image view models, subscribes to
 * language changes, and finally runs the optional Customize hook on the fully built instance.
 * Header and footer images open their configured link through the app router when it can handle
 * the URI.
 */
using System;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using System.Reactive.Linq;

namespace Mirivan.Mobile.eCommunity
{
    #region ServiceViewModel
   
    public partial class ServiceViewModel : DisposableViewModel, IGeolocalizableItem, IRoutableService
    {
        #region "Interface Favouritable"
    
        /// <summary>
        /// Reads and writes the wrapped Service in memory. The change is stored only when Save is
        /// called.
        /// </summary>
        public bool Favourited
        {
            get
            {
                return _service.Favourited;
            }
            set
            {
                _service.Favourited = value;
            }
        }
        #endregion
    
        #region "Interface Geolocalizable"
    
        /// <summary>
        /// The coordinate and the route identifiers below come straight from the service, with
        /// nothing cached, so they follow any later change to it.
        /// </summary>
        public Mirivan.Mobile.Toolkit.CVLocationCoordinate2D Coordinate
        {
            get
            {
                return _service.Coordinate;
            }
        }
    
        #endregion
    
        #region "Interface IRoutableService"
    
        public Mirivan.Mobile.eCommunity.ServiceType ServiceType
        {
            get
            {
                return _service.ServiceType;
            }
        }
    
        public string ServiceId
        {
            get
            {
                return _service.ServiceId;
            }
        }
    
        public string ServiceCustomId
        {
            get
            {
                return _service.ServiceCustomId;
            }
        }
    
        #endregion
    }
            
    #endregion
}

namespace Mirivan.Mobile.eCommunity
{
    #region ServiceViewModel
   
    public partial class ServiceViewModel : DisposableViewModel, IGeolocalizableItem
    {
        #region "Properties"

        public bool Featured
        {
            get
            {
                return _service.Featured;
            }
        }

        public bool LinkedToTotems
        {
            get
            {
                return _service.LinkedToTotems;
            }
        }

        public bool LinkedTotemsCategory
        {
            get
            {
                return _service.LinkedTotemsCategory;
            }
        }

        public string ActionUrl
        {
            get
            {
                return _service.ActionUrl;
            }
        }

        public string CustomId
        {
            get
            {
                return _service.CustomId;
            }
        }

        public string Id
        {
            get
            {
                return _service.Id;
            }
        }

        public double Latitude
        {
            get
            {
                return _service.Latitude;
            }
        }

        public double Longitude
        {
            get
            {
                return _service.Longitude;
            }
        }

        public string ParentId
        {
            get
            {
                return _service.ParentId;
            }
        }

        #endregion

        #region "Private Properties"

        private string _description;
        private string _subtitle;
        private string _title;

        #endregion

        #region "Public Properties"

        /// <summary>
        /// Private setters: these three change only through SetupTranslatableTexts, and they stay
        /// null until the current-language observable first emits.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            private set 
            {
                this.RaiseAndSetIfChanged(ref _description, value);
            }
        }

        public string Subtitle
        {
            get
            {
                return _subtitle;
            }
            private set 
            {
                this.RaiseAndSetIfChanged(ref _subtitle, value);
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            private set 
            {
                this.RaiseAndSetIfChanged(ref _title, value);
            }
        }

        public ServiceType Type
        {
            get
            {
                return _service.Type;
            }
        }

        public int Order
        {
            get
            {
                return _service.Order;
            }
        }

        public System.DateTime CreatedAt
        {
            get
            {
                return _service.CreatedAt;
            }
        }

        public System.DateTime UpdatedAt
        {
            get
            {
                return _service.UpdatedAt;
            }
        }

        /// <summary>
        /// Maps to the service's ItemsDownloadedAtServer value, a long, unlike the DateTime stamps
        /// beside it.
        /// </summary>
        public long ItemsDownloadedAt
        {
            get
            {
                return _service.ItemsDownloadedAtServer;
            }
        }

        public System.DateTime ItemsResourcesDownloadedAt
        {
            get
            {
                return _service.ItemsResourcesDownloadedAt;
            }
        }

        public int CellHeight
        {
            get
            {
                // A stored height of 0 means unset and yields 60. Any other value, including a
                // negative one, is returned as is.
                if (_service.CellHeight == 0)
                    return 60;

                return _service.CellHeight;
            }
        }

        /// <summary>
        /// Unlike HeaderVM and FooterVM, the setter is public, so code outside the constructor,
        /// such as the Customize hook, can replace the thumbnail.
        /// </summary>
        public LocalizedTriggerableImageViewModel ThumbnailVM { get; set; }

        public LocalizedTriggerableImageViewModel HeaderVM { get; private set; }

        public LocalizedTriggerableImageViewModel FooterVM { get; private set; }

        public CVColor TextColor{ get; set; }

        public CVColor BackgroundColor{ get; set; }
        #endregion

        #region "Fields"

        private Service _service;

        #endregion

        #region "Constructors"

        public ServiceViewModel(Service service)
        {
            // Every other member dereferences _service, so it is checked first.
            _service = Mirivan.Mobile.Toolkit.Assert.ThrowIfNull(service, "service");

            //Setup images
            var languagesViewModel = DI.GetService<ILanguagesViewModel>();
            SetupImages(languagesViewModel);
            SetupTranslatableTexts(languagesViewModel);

            // Runs last, so the hook sees images, texts and the language subscription already in
            // place.
            if (Customize.CustomizeServiceViewModel != null)
            {
                Customize.CustomizeServiceViewModel(this);
            }
        }
        #endregion

        #region "Public Methods"

        public Service GetService()
        {
            return _service;
        }

        /// <summary>
        /// Returns whatever Service.Save reports.
        /// </summary>
        public bool Save()
        {
            return _service.Save();
        }
        #endregion

        #region "Private Methods"

        private void SetupImages(ILanguagesViewModel languagesViewModel) 
        {
            // Header and footer always load from local files named by the service's
            // HeaderFileFormat and FooterFileFormat, resolved inside the app-resources directory.
            HeaderVM = new LocalizedTriggerableImageViewModel(CVAppResourcesUtil.PathFromFileName(_service.HeaderFileFormat), 
                                                              languagesViewModel);
            FooterVM = new LocalizedTriggerableImageViewModel(CVAppResourcesUtil.PathFromFileName(_service.FooterFileFormat), 
                                                              languagesViewModel);

            // A thumbnail URL that is not an absolute URI makes the Uri constructor throw. The
            // exception is caught here and the thumbnail falls back to the local file.
            if (_service.ThumbnailUrl != null)
            {
                //try to create an Uri from thumbnail url to serve thumbnail from web
                try
                {
                    var thumbnailUri = new Uri(_service.ThumbnailUrl);
                    ThumbnailVM = new LocalizedTriggerableImageViewModel(CVImage.FromWeb(thumbnailUri));
                }
                catch (Exception)
                {
                    //enter here if thumbnail url is an image path
                    ThumbnailVM = new LocalizedTriggerableImageViewModel(CVAppResourcesUtil.PathFromFileName(_service.ThumbnailFileFormat), 
                                                                         languagesViewModel);
                }
                
            }
            else 
            {
                ThumbnailVM = new LocalizedTriggerableImageViewModel(CVAppResourcesUtil.PathFromFileName(_service.ThumbnailFileFormat), 
                                                                     languagesViewModel);
            }
                
            // The click handler is attached only when a link is set, so images without a link do
            // nothing when tapped.
            if (!String.IsNullOrEmpty(_service.HeaderLink))
            {
                HeaderVM.SetOnCommandExecuted(
                                              () => 
                                              {
                                                  // The link is read again from the service at click
                                                  // time, not captured when the handler is attached.
                                                  HandleLinkClicked(_service.HeaderLink);
                                              }
                                             );
            }

            if (!String.IsNullOrEmpty(_service.FooterLink))
            {
                FooterVM.SetOnCommandExecuted(
                                              () => 
                                              {
                                                  HandleLinkClicked(_service.FooterLink);
                                              }
                                             );

            }

        }

        private void HandleLinkClicked(string link)
        {
            if (!String.IsNullOrWhiteSpace(link))
            {
                Uri uri;
                // Relative or malformed links are ignored without navigating.
                if (!Uri.TryCreate(link, UriKind.Absolute, out uri))
                    return;
                // The router is resolved on each click, and the URI is opened only if it reports
                // it can navigate there.
                var router = DI.GetService<IECommunityRouter>();

                if (router.CanNavigateToUri(uri)) 
                {
                    router.NavigateToUri(uri);
                }
            }
        }

        private void SetupTranslatableTexts(ILanguagesViewModel languagesVM) 
        {
            // On each language emission all three texts are translated again, and each setter
            // notifies only when its translated text actually changed.
            RegisterDisposable(
                languagesVM.CurrentLanguageObs.Subscribe(
                                                         _ =>
                                                         {
                                                             //Update title
                                                             Title = _service.Title.Translate();
                                                             Subtitle = _service.Subtitle.Translate();
                                                             Description = _service.Description.Translate();
                                                         }
                                                        )
            );
        }

        #endregion
    }
            
    #endregion
}
