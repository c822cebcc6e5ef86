/*
 * Wraps a stored favourite Item as one row of the favourites list. It copies the item's display
 * fields and exposes per-row styling observables that the owning list fills in. Favouriting is not
 * done here. Instead, the favourite and unfavourite commands supplied by the owner are executed
 * with this row as the parameter. That happens from the Favourited setter and whenever the detail
 * screen reports a change. NavigateToDetailCommand builds an ItemViewModel for the item, ties its
 * lifetime and its favourited stream to this row, and asks the router to show it. The
 * IGeolocalizableItem members delegate to Item and treat a null Item as not favourited and not
 * saved.
 */
using System;
using Mirivan.Mobile.Toolkit;
using System.Windows.Input;
using ActiveRecord.Mobile;
using ReactiveUI;
using ReactiveUI.Legacy;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// Represents an Item for the list view
    /// </summary>
    public class FavouriteViewModel : BaseViewModel, IGeolocalizableItem
    {
        IECommunityRouter _router;
        string _subtitle;
        string _brief;
        string _thumbnailUrl;
        CVLocationCoordinate2D _coordinate;
        int _cellHeight;

        /// <summary>
        /// Commands owned by the list view model; this row never changes the Item's favourite flag
        /// itself and only executes these with itself as the parameter.
        /// </summary>
        ICommand _favorite;
        ICommand _unfavorite;

        public FavouriteViewModel(Item item, ICommand favoriteCommand, ICommand unfavoriteCommand, IECommunityRouter router)
        {
            Item = item.ThrowIfNull("item");

            // An explicit router takes precedence; otherwise one is resolved from DI.
            _router = router ?? DI.GetService<IECommunityRouter>().ThrowIfNull("router");

            if (item.ThumbnailUrl != null && item.ThumbnailUrl.StartsWith("ecommunity://"))
            {
                var thumbnailUri = new Uri(item.ThumbnailUrl);
                this.ThumbnailUrl = "file://" + thumbnailUri.CachedPath();
            }
            else
            {
                this.ThumbnailUrl = item.ThumbnailUrl;
            }

            Title = item.Title;
            Subtitle = item.Subtitle;
            Brief = item.Brief;
            Coordinate = item.Coordinate;

            _favorite = favoriteCommand;
            _unfavorite = unfavoriteCommand;

            NavigateToDetailCommand = new ReactiveCommand();
            this.RegisterDisposable(NavigateToDetailCommand);
            // Each execution creates a fresh ItemViewModel. Both it and its favourited
            // subscription are registered on this row, so they are released together with the row.
            NavigateToDetailCommand.Subscribe(_ =>
            {
                var vm = new ItemViewModel(item);
                this.RegisterDisposable(vm);
                // Every value the detail screen emits is forwarded to the owner: true executes the
                // favourite command, false executes the unfavourite command, each with this row as
                // the parameter.
                this.RegisterDisposable(vm.FavouritedObs.Subscribe(favourited =>
                {
                    if(favourited)
                    {
                        _favorite.Execute(this);
                    }
                    else
                    {
                        _unfavorite.Execute(this);
					}
                }));
                _router.NavigateToItem(vm, animated: true);
            });               
		}

        public string Subtitle
        {
            get
            {
                return _subtitle;
            }
            protected set
            {
                this.RaiseAndSetIfChanged(ref _subtitle, value);
            }
        }

        public string Brief
        {
            get
            {
                return _brief;
            }
            protected set
            {
                this.RaiseAndSetIfChanged(ref _brief, value);
            }
        }

        public string ThumbnailUrl
        {
            get
            {
                return _thumbnailUrl;
            }
            protected set
            {
                this.RaiseAndSetIfChanged(ref _thumbnailUrl, value);
            }
        }

        public CVLocationCoordinate2D Coordinate
        {
            get
            {
                return _coordinate;
            }
            protected set
            {
                this.RaiseAndSetIfChanged(ref _coordinate, value);
            }
        }

        public ReactiveCommand NavigateToDetailCommand { get; protected set; }

        /// <summary>
        /// These observables stay null until the owning list assigns them in its ApplyStyle step.
        /// </summary>
        public IObservable<CVColor> BackgroundColorObs { get; set; }
        public IObservable<CVColor> TitleTextColorObs { get; set; }
        public IObservable<CVColor> DistanceTextColorObs { get; set; }
        public IObservable<CVColor> SubtitleTextColorObs { get; set; }
        public IObservable<CVColor> BriefTextColorObs { get; set; }

        public IObservable<string> DistanceBackgroundFilePathObs { get; set; }

        /// <summary>
        /// Writable from outside so the owning list can push its own cell height onto each row.
        /// </summary>
        public int CellHeight
        {
            get
            {
                return _cellHeight;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _cellHeight, value);
            }
        }

        #region IGeolocalizableItem implementation
        public Item Item { get; private set; }

        /// <summary>
        /// Returns false when Item is null or when Item.Save returns false.
        /// </summary>
        public bool Save()
        {
            return Item?.Save() == true;
        }

        public string ServiceId
        {
            get
            {
                return Item?.ServiceId;
            }
        }

        /// <summary>
        /// The getter reads the Item's stored flag. The setter does not touch that flag; it
        /// executes the owner's command, which in the favourites list sets and saves it.
        /// </summary>
        public bool Favourited
        {
            get
            {
                return Item?.Favourited == true;
            }
            set
            {
                if(value)
                {
                    _favorite.Execute(this);
                }
                else
                {
                    _unfavorite.Execute(this);
                }
            }
        }

        public string Id
        {
            get
            {
                return Item?.Id;
            }
        }
        #endregion
    }
}
