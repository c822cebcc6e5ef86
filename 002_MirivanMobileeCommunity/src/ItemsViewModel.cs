/*
 * Loads a service's items and filters through a client, or takes a fixed "bucket" of items, and
 * turns them into an ordered, styled and selectable list of proximity elements in Items. Each
 * payload goes through DataObs, and SetupItemsSequence chains it: finished loads only, then the
 * customize hook, the single-item auto-navigation split, search, ordering, the MaxNumberOfItems
 * cap, wrapping in ItemViewModel, filter criteria, and finally the ProximityViewModel that orders
 * and styles the list. The constructors must keep their call order: the design view model and
 * dependencies come before CommonInit builds the item designer. SetupItemsSequence creates
 * _proximityVM and FiltersVM, which SetupSelection, SetupStyleInfo and the Items property then
 * use. Selection commands move SelectedItem and navigate through the router, while LoadDataAsync
 * and CancelLoad share one CancellationTokenSource, so a new network load cancels the one before
 * it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Legacy;
using System.Reactive.Subjects;
using System.Threading;
using i18nNet;
using System.Runtime.CompilerServices;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity.Legacy;



namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// The generic payload is (items, filters, a flag that new data may need resources, download
	/// progress); SetupItemsSequence reads these as Item1 to Item4 of each load.
	/// </summary>
	public class ItemsViewModel : LoadingViewModel<Tuple<IEnumerable<Item>, IEnumerable<Filter>, bool, CVWebClientDownloadProgressInformation>>
	{
		bool _hasFilters;
		/// <summary>
		/// Only the parent-ID constructor finds this, and it may be null when Service.Find finds
		/// nothing. For buckets it is set afterwards by CreateBucketViewModelWithItems.
		/// </summary>
		protected Service _parent;
		ItemsResourcesLoadViewModel _resourcesLoadVM;
		LocalizedTriggerableImageViewModel _headerImageViewModel;
		LocalizedTriggerableImageViewModel _footerImageViewModel;
		protected IECommunityRouter _router;
		protected IECommunityClient _client;
		protected string _parentID;
		/// <summary>
		/// Holds the source for the current network load only. LoadDataAsync replaces it and
		/// CancelLoad clears it to null, which IsLoadCanceled reads as canceled.
		/// </summary>
		protected CancellationTokenSource _cts;
		protected ProximityViewModel<ItemViewModel> _proximityVM;
		protected AppResources _appResources;
		protected ItemDesigner _itemDesigner;
		public string BackgroundImagePath { get; set; }
		public string ParentCustomId { get; set; }
		public bool ShowThumbnail { get; set; }
		public ReactiveCommand OrderItemsUsingUserPosition {get;set;}
		/// <summary>
		/// Forwards to the proximity view model, so it is usable only after SetupItemsSequence has
		/// created _proximityVM.
		/// </summary>
		public ReactiveCommand CancelItemsOrdering {
			get {
				return _proximityVM.StopLocatingUser;
			}
		}

		public FiltersViewModel FiltersVM { get; protected set; }
		public ReactiveCommand ShowFilters { get; protected set; }

		public bool HasFilters
		{
			get
			{
				return _hasFilters;
			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _hasFilters, value);
			}
		}

		public Service Parent
		{
			get
			{
				return _parent;
			}
		}

		public ItemsResourcesLoadViewModel ResourcesLoadVM
		{
			get
			{
				return _resourcesLoadVM;
			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _resourcesLoadVM, value);
			}
		}
		public bool ShouldLoadResources { get; set; }
		public int MaxNumberOfItems { get; set; }


		public LocalizedTriggerableImageViewModel HeaderImageViewModel
		{
			get
			{
				return _headerImageViewModel;

			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _headerImageViewModel, value);
			}
		}

		public LocalizedTriggerableImageViewModel FooterImageViewModel
		{
			get
			{
				return _footerImageViewModel;

			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _footerImageViewModel, value);
			}
		}
		public IDesignViewModel DesignViewModel { get; set; }
		public bool ForceRefresh { get; set; }

		/// <summary>
		/// A maxNumberOfItems of 0 or less means no cap, as checked in SetupItemsSequence.
		/// </summary>
		public ItemsViewModel(string parentID,
			int maxNumberOfItems = 0,
			IDesignViewModel designViewModel = null,
			ItemDesigner itemDesigner = null,
			IECommunityRouter router = null,
			IECommunityClient client = null)
		{
			SetBackgroundImage (parentID);
			LastUpdateDateTextColor = CVAppSettings.Items.LastUpdateDateTextColor;
			this.MaxNumberOfItems = maxNumberOfItems;
			SetupDesignViewModel(designViewModel);
			InitWithParentId (parentID, router, client);
			CommonInit (itemDesigner);
			SetupItemsSequence ();
			SetupSelection ();
			SetupStyleInfo ();
			SetupLastNetworkRequestStatusColor ();
		}

		public ItemsViewModel(
			IEnumerable<Item> bucket,
			float cellHeight,
			string title = "",
			IDesignViewModel designViewModel = null,
			ItemDesigner itemDesigner = null,
			IECommunityRouter router = null,
			IEnumerable<Filter> filters = null)
		{
			// The bucket must be non-empty: First() is read here, before InitWithBucket checks the
			// bucket at all.
			SetBackgroundImage (bucket.First ().ServiceId);
			LastUpdateDateTextColor = CVAppSettings.Items.LastUpdateDateTextColor;
			// Overwritten by SetupStyleInfo below, which takes the designer's even-row cell
			// height.
			this.Cellheight = cellHeight;
			SetupDesignViewModel(designViewModel);
			InitWithBucket(bucket, router, title);
			CommonInit (itemDesigner);
			SetupItemsSequence ();
			SetupSelection ();
			SetupStyleInfo ();
			SetupLastNetworkRequestStatusColor ();
			filters = filters ?? Enumerable.Empty<Filter> ();
			// Pushes one finished payload with the resources flag false, then completes DataObs.
			// The bucket never shows the download prompt, and LoadDataAsync hands back this same
			// sequence.
			DataObs.OnNext (Tuple.Create (Tuple.Create (bucket.ToList ().AsEnumerable (), filters, false, new CVWebClientDownloadProgressInformation () { IsFinish = true }), new LoadingStatus () { IsFinished = true }));
			DataObs.OnCompleted ();
		}

		void SetBackgroundImage(string serviceId)
		{
			// Missing files fall back to an empty path through CheckPathExists.
			string path = CVAppResourcesUtil.PathFromFileName("service_background_" + serviceId + ".png");
			BackgroundImagePath = CVAppResourcesUtil.CheckPathExists (path, "");
		}

		void CommonInit(ItemDesigner itemDesigner)
		{
			this.ShouldAutomaticallyNavigateToSingleItem = true;
			float cellHeight = 44;
			// In the bucket constructor _parent is still null here, so the default 44 is used
			// unless an itemDesigner is passed in.
			if(_parent != null && _parent.CellHeight > 0)
			{
				cellHeight = _parent.CellHeight;
			}
			this._itemDesigner = itemDesigner ?? ItemDesigner.CreateDefault(this.DesignViewModel, cellHeight);
		}

		void InitWithBucket(IEnumerable<Item> bucket, IECommunityRouter router, string title)
		{
			Assert.ThrowIfNull (bucket, "bucket");
            
			LiveDataEnabled = false;
			IsBucket = true;
			SetupDependencies(router, null);

			// The default title "" is kept as it is; the translated item/items label, chosen by
			// the bucket's count, is used only when null is passed explicitly.
			Title =  title ?? "item".Translate ().Pluralize ((uint)bucket.Count (), "items".Translate ());
			ShouldLoadResources = false;

			if (bucket.Any ()) {
				NoDataStatusText = LoadingStatusText;
			}
		}

		void InitWithParentId(string parentID, IECommunityRouter router, IECommunityClient client)
		{
			SetupDependencies(router, client);
			SetupStatusTexts();
			_parentID = Assert.ThrowIfNull(parentID, "parentID");
			// When no service matches, the header and footer view models, Title and
			// LiveDataEnabled stay unset, but ResourcesLoadVM is still created below.
			_parent = Service.Find(_parentID);
            
			if(_parent != null)
			{
				LiveDataEnabled = _parent.LiveDataEnabled;
                
				HeaderImageViewModel = new LocalizedTriggerableImageViewModel(_parent.HeaderFileFormat);
				FooterImageViewModel = new LocalizedTriggerableImageViewModel(_parent.FooterFileFormat);

				if(!string.IsNullOrEmpty(_parent.HeaderLink))
				{
					// The handler reads _parent.HeaderLink when it runs, not when it is
					// registered.
					HeaderImageViewModel.SetOnCommandExecuted(() => HandleLinkClicked(_parent.HeaderLink));
				}

				if(!string.IsNullOrEmpty(_parent.FooterLink))
				{
					FooterImageViewModel.SetOnCommandExecuted(() => HandleLinkClicked(_parent.FooterLink));
				}

				Title = _parent.Title.Translate();
			}
            
			ShouldLoadResources = CVAppSettings.Items.ShouldLoadResources;
			// Only this constructor creates ResourcesLoadVM. Bucket instances keep it null, which
			// turns off the download prompt and the resource cancel in CancelLoad.
			ResourcesLoadVM = new ItemsResourcesLoadViewModel(_parentID, _client);
		}

		void SetupLastNetworkRequestStatusColor()
		{
			LastNetworkRequestStatusColor = new CVColor(0, 255, 0, 255);
		}
        
		void HandleLinkClicked(string link)
		{
			if(!string.IsNullOrWhiteSpace(link))
			{
				// A malformed link makes the Uri constructor throw a UriFormatException.
				// Navigation happens only when the router resolved from DI accepts the URI.
				Uri url = new Uri(link);
				var router = DI.GetService<IECommunityRouter>();

				if(router.CanNavigateToUri(url))
				{
					router.NavigateToUri(url, true, null, false, true);
				}
			}
		}
		void SetupDependencies(IECommunityRouter router, IECommunityClient client)
		{
			// An injected router or client wins; otherwise each must resolve from DI or Assert
			// throws.
			_router = router ?? Assert.ThrowIfNull(DI.GetService<IECommunityRouter>(), "router");
			_client = client ?? Assert.ThrowIfNull(DI.GetService<IECommunityClient>(), "client");
		}

		void SetupStatusTexts()
		{
			LoadingStatusText = "loading".Translate();
			NoDataStatusText = LoadingStatusText;
			SuccessStatusText = "";
			ErrorStatusText = "error_occured".Translate();
		}

		void SetupItemsSequence()
		{
			var loadingSequence = DataObs.Select(data => Tuple.Create(data.Item1, data.Item2));

			//Monitor download progresses
			var progressSequence = loadingSequence.Select(t => t.Item1.Item4);
            
			RegisterDisposable(progressSequence
				.Select(progress => progress.StatusLocalizedDescription)
				.Subscribe(status => LoadingStatusText = status));

			//Monitor filters changes
			var finishedSequence = loadingSequence
                .Where(tuple => tuple.Item1.Item4.IsFinish);

			// The filters view model sees filters only from finished loads, so partial downloads
			// never reset it.
			var filterSequence = finishedSequence
				.Select(data => (IEnumerable<Filter>)data.Item1.Item2);

			FiltersVM = new FiltersViewModel(filterSequence);
            
			if (Parent != null) {
				FiltersVM.ServiceParent = Parent;
			}

			RegisterDisposable(FiltersVM);
            
			// HasFilters follows FiltersVM.ShowData and is the can-execute source of ShowFilters
			// below.
			RegisterDisposable(FiltersVM.WhenAnyValue(fvm => fvm.ShowData)
				.BindTo(this, self => self.HasFilters));
            
			RegisterDisposable(this.WhenAnyValue (vm => vm.LoadingStatus)
				.ObserveOn (RxApp.MainThreadScheduler)
				.Subscribe (x => {
				switch(x)
				{
				case LoadginStatusEnum.Failed:
					this.LastNetworkRequestStatusColor = CVColor.RedColor;
					break;
				case LoadginStatusEnum.Loaded:
					this.LastNetworkRequestStatusColor = CVColor.GreenColor;
					break;
				case LoadginStatusEnum.Loading:
					this.LastNetworkRequestStatusColor = CVColor.BlueColor;
					break;
				default:
					break;
				}
			}));

			var processedItemsSequence = finishedSequence.Do(data => {
				if(_parent != null) {
					// The service is looked up again so that ItemsDownloadedAt reflects the
					// download that just finished, not the copy fetched at construction.
					_parent = Service.Find(_parent.Id);
					this.FormattedLastUpdateTime = string.Format("Last update : {0}".Translate(), _parent.ItemsDownloadedAt.ToString("last_update_date_format".Translate()));
				} 
			})
				//Get items and filters
				.Select (data => data.Item1.Item1)
				//Filter items
				.Select (FilterItems);

            
			//Automatically navigate on single item if possible
			var singleItemSequence = processedItemsSequence.Where (items => items.Count () == 1 && ShouldAutomaticallyNavigateToSingleItem);

			//Get items sequence and filter items when needed
			processedItemsSequence = processedItemsSequence.Where (items => { return items.Count () != 1 || ((items.Count () == 1 && !this.ShouldAutomaticallyNavigateToSingleItem)); });

            
			//Before ordering: search
			processedItemsSequence = BeforeOrderingItems (processedItemsSequence);

			// For example, MaxNumberOfItems 5 with 12 items keeps the first 5 after ordering; 0
			// leaves all 12.
			var orderedItemsSequence = processedItemsSequence.Select (OrderItems).Select(items => {
				if (this.MaxNumberOfItems > 0) {
					items = items.Take (this.MaxNumberOfItems);
				}
				return items;
			});

			var itemViewModels = orderedItemsSequence
				.Select(items => items.Select(item => (ItemViewModel)new ItemViewModel(item)).ToList());

			//If one item should be displayed, do it
			RegisterDisposable(singleItemSequence.Select (items => items.First ()).ObserveOn (RxApp.MainThreadScheduler).Select(item => new ItemViewModel(item)).Subscribe (item => {
				// The single item bypasses the proximity ordering: it is styled as row 0, added
				// straight to Items and selected before the router opens it.
				var realItem = new ProximityElement<ItemViewModel>(-1, item);
				ApplyStyle(realItem, 0);
				Items.Add (realItem);
				SelectedItem = realItem;
				_router.NavigateToItem(item, true, true);
			}));

			// Changing the criteria re-runs the matcher on the latest list without reloading.
			// Because WhenAnyValue emits the current criteria at once, the first list is not held
			// back waiting for a filter change.
			var orderingFilterCriteriaSequence = FiltersVM.WhenAnyValue(vm => vm.Criteria);

			//Apply filters then setup order
			var filteredItems = itemViewModels
				.CombineLatest(orderingFilterCriteriaSequence, (_items, criteria) => ItemMatcher.CollectionMatchingFilterCriteria(_items, criteria));

			_proximityVM = new ProximityViewModel<ItemViewModel>(filteredItems, null, orderedElements =>
			{
				// Swaps the "loading" text for the "no items" text once ordering has run, so an
				// empty result then reads as empty, not as still loading.
				NoDataStatusText = "no_items_description".Translate();
				// The indexed Select overload passes each element's position to ApplyStyle, so row
				// designs follow the final order.
				return OrderProximityElements(orderedElements).Select(ApplyStyle);
			});

			RegisterDisposable (_proximityVM);
            
			SetupShowMapButton();

			SetupShowScanButton ();

            
			var isOrdering = _proximityVM.WhenAnyValue(pvm => pvm.IsOrdering);
            
			var isEmpty = this.Items.WhenAnyValue(items => items.Count)
				.Select(count => count == 0);
            
			// IsEmpty stays false while proximity ordering runs, so an empty state isn't shown
			// mid-ordering.
			RegisterDisposable (isOrdering.CombineLatest (isEmpty, (bool isOrdering_, bool isEmpty_) => !isOrdering_ && isEmpty_).BindTo(this, self => self.IsEmpty));

			ShowFilters = new ReactiveCommand(this.WhenAnyValue(x => x.HasFilters), true);
			RegisterDisposable(ShowFilters);
			RegisterDisposable(ShowFilters.Subscribe(arg => {
				// Navigation uses the command's argument when it is a NavigationContext; any other
				// argument, or null, uses the default context.
				var navigationContext = NavigationContext.Default;
				if(arg is NavigationContext)
				{
					navigationContext = (NavigationContext)arg;
				}
				_router.NavigateToFilters(FiltersVM, navigationContext);
			}));
            
			#pragma warning disable 4014
			if (ResourcesLoadVM != null)
			{
				//When new items and/or filters are available, ask to download resources
				RegisterDisposable(finishedSequence.Where(tuple => tuple.Item1.Item3 && ShouldLoadResources && tuple.Item1.Item1.Count() > 1)
					.SelectMany(_ => UserError
						.Throw(new UserError(null, 
							"new_data_available_want_to_download_them?".Translate(),
							new[]
							{
								new RecoveryCommand("no".Translate()) { IsCancel = true, RecoveryResult = RecoveryOptionResult.CancelOperation},
								new RecoveryCommand("yes".Translate()) { RecoveryResult = RecoveryOptionResult.FailOperation}
							})))
					.Subscribe(result => 
						{
							// The "yes" choice is mapped to FailOperation, so that result starts
							// the resource download; "no" yields CancelOperation and does nothing.
							if(result == RecoveryOptionResult.FailOperation)
							{
								ResourcesLoadVM.LoadData.Execute(null);
							}
						}));
			}
			#pragma warning restore 4014
		}
		#region Search

		private string _searchTerm;

		public string SearchTerm { get { return _searchTerm; } set { this.RaiseAndSetIfChanged(ref _searchTerm, value); } }

		private IObservable<IEnumerable<Item>> HookSearchSequence(IObservable<IEnumerable<Item>> filteredItems)
		{
			// The throttle runs on the task pool and results return to the main thread. Since
			// CombineLatest needs a query value, the first list also waits for the throttled
			// initial SearchTerm.
			var userQuery = this.WhenAnyValue(self => self.SearchTerm)
				.Throttle(TimeSpan.FromMilliseconds(300), RxApp.TaskpoolScheduler)
				.ObserveOn(RxApp.MainThreadScheduler);
            
			return filteredItems.CombineLatest(userQuery, (items, query) => Tuple.Create(items, query)).Select(t =>
                {
                    var items = t.Item1;
                    var query = t.Item2;

                    if (items != null)
                    {
                        if (!String.IsNullOrEmpty(query))
                        {
                            // Query and fields are lower-cased before a substring test across
                            // Title, Subtitle and Brief; for example "mus" matches a subtitle
                            // "Museum". Empty fields never match, and an empty query keeps every
                            // item.
                            query = query.ToLower().RemoveDiacritics();
                            items = items.Where(x =>
	                    			(!String.IsNullOrEmpty(x.Title) && x.Title.ToLower().RemoveDiacritics().Contains(query))
	                    			|| (!String.IsNullOrEmpty(x.Subtitle) && x.Subtitle.ToLower().RemoveDiacritics().Contains(query))
	                    			|| (!String.IsNullOrEmpty(x.Brief) && x.Brief.ToLower().RemoveDiacritics().Contains(query))
						                             );
                        }
                    }
                    return items;
                });
		}
		#endregion
		#region Items ordering

		//To override to order items regarding your own logic
		protected virtual IObservable<IEnumerable<Item>> BeforeOrderingItems(IObservable<IEnumerable<Item>> filteredItems)
		{
			// Subclasses overriding this drop the search step unless they call the base method.
			return HookSearchSequence(filteredItems);
		}

		//To override to order items regarding your own logic
		protected virtual IEnumerable<Item> OrderItems(IEnumerable<Item> items)
		{
			// The first key that every item has wins; one item lacking a key moves the whole list
			// to the next rule. Both "Desc" keys are sorted descending.
			if(items.All(i => i.OrderByStringAsc != null))
			{
				items = items.OrderBy(i => i.OrderByStringAsc);
			}
			else if(items.All(i => i.OrderByStringDesc != null))
			{
				items = items.OrderByDescending(i => i.OrderByStringDesc);
			}
			else if(items.All(i => i.OrderByIntAsc.HasValue))
			{
				items = items.OrderBy(i => i.OrderByIntAsc.Value);
			}
			else if(items.All(i => i.OrderByIntDesc.HasValue))
			{
				items = items.OrderByDescending(i => i.OrderByIntDesc.Value);
			}
            else if(items.All(i => i.PublishedAt != 0))
            {
                // A PublishedAt of 0 counts as a missing key. For example, two items with
                // OrderByStringAsc "b" and null skip the string rules and fall through to the
                // later ones.
                items = items.OrderByDescending(i => i.PublishedAt);
			}
			else if(items.All(i => i.EventBeginAt.HasValue))
			{
				items = items.OrderBy(i => i.EventBeginAt.Value);
			}
			else
			{
				// The final fallback always applies, so the result is always sorted, newest
				// CreatedAt first.
				items = items.OrderByDescending(i => i.CreatedAt);
			}
			return items;
		}

		//To override to order items regarding your own logic
		protected virtual IEnumerable<ProximityElement<ItemViewModel>> OrderProximityElements(IEnumerable<ProximityElement<ItemViewModel>> items)
		{
			// Repeats the chain of OrderItems on the proximity list, except that EventBeginAt is
			// read from the view model and there is no CreatedAt fallback, so with no shared key
			// the order stays as given.
			if(items.All(i => i.Element.GetItem().OrderByStringAsc != null))
			{
				items = items.OrderBy(i => i.Element.GetItem().OrderByStringAsc);
			}
			else if(items.All(i => i.Element.GetItem().OrderByStringDesc != null))
			{
				items = items.OrderByDescending(i => i.Element.GetItem().OrderByStringDesc);
			}
			else if(items.All(i => i.Element.GetItem().OrderByIntAsc.HasValue))
			{
				items = items.OrderBy(i => i.Element.GetItem().OrderByIntAsc.Value);
			}
			else if(items.All(i => i.Element.GetItem().OrderByIntDesc.HasValue))
			{
				items = items.OrderByDescending(i => i.Element.GetItem().OrderByIntDesc.Value);
			}
            else if(items.All(i => i.Element.GetItem().PublishedAt != 0))
            {
                items = items.OrderByDescending(i => i.Element.GetItem().PublishedAt);
			}
			else if(items.All(i => i.Element.EventBeginAt.HasValue))
			{
				items = items.OrderBy(i => i.Element.EventBeginAt.Value);
			}
			return items;
		}

		public Func<IEnumerable<Item>, IEnumerable<Item>> CustomizeItemsSequence  { get; set; }
		IEnumerable<Item> FilterItems(IEnumerable<Item> items)
		{
			// The hook runs before the single-item check, so what it returns decides whether
			// auto-navigation fires.
			if(CustomizeItemsSequence == null)
			{
				return items;
			}
			else
			{
				return CustomizeItemsSequence(items);
			}
		}
		#endregion Order items

		#region Navigation
		public bool ShouldNavigateOnItemsDetail { get; set; }

		public ReactiveCommand SelectItemAtIndex { get; protected set;}
		public ReactiveCommand SelectItem { get; protected set;}
		public ReactiveCommand SelectItems { get; protected set;}
		public ReactiveCommand DeselectSelectedItem { get; protected set;}

		public ReactiveCommand SelectNextItem { get; protected set;}
		public ReactiveCommand SelectPreviousItem { get; protected set;}

		private ProximityElement<ItemViewModel> _selectedItem;

		public ProximityElement<ItemViewModel> SelectedItem { get { return _selectedItem; } set { this.RaiseAndSetIfChanged(ref _selectedItem, value); } }

		private ProximityElement<ItemViewModel> _itemBeforeSelectedItem;

		public ProximityElement<ItemViewModel> ItemBeforeSelectedItem
		{
			get
			{
				return _itemBeforeSelectedItem;
			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _itemBeforeSelectedItem, value);
			}
		}

		private ProximityElement<ItemViewModel> _itemAfterSelectedItem;

		public ProximityElement<ItemViewModel> ItemAfterSelectedItem
		{
			get
			{
				return _itemAfterSelectedItem;
			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _itemAfterSelectedItem, value);
			}
		}

		ReactiveCommand _navigateToItem;

		private void SetupSelection()
		{
			ShouldNavigateOnItemsDetail = false;
			_navigateToItem = new ReactiveCommand();
			RegisterDisposable(_navigateToItem);
            
			RegisterDisposable(_navigateToItem.Cast<ProximityElement<ItemViewModel>>()
				.Where(item => item != null && item.Element != null).Subscribe(item => {
					var i = item.Element.GetItem();
					if (!(i.Parent.CellsStyle == Service.CellStyle.TreasureHunt && i.Locked))
					{
						var realItem = item.Element.GetItem();
						StatsBusiness.AddStat(realItem.ServiceId, realItem.Id);
						if (ShouldNavigateOnItemsDetail)
						{
							// The detail route receives the whole view model; SelectItem has
							// already set SelectedItem, which tells it which item to show.
							_router.NavigateToItemsDetail(this, true);
						}
						else
						{
							_router.NavigateToItem(item.Element, true, false);
						}
					}
				}));

			SelectItem = new ReactiveCommand();
			RegisterDisposable(SelectItem);
			RegisterDisposable(SelectItem.Cast<ProximityElement<ItemViewModel>>().Do(item => 
					{
						SelectedItem = item;
					}
				)
				.Subscribe(x => _navigateToItem.Execute(x)));


			SelectItems = new ReactiveCommand();
			RegisterDisposable(SelectItems);
			// Null or empty selections are ignored; one item goes through SelectItem, several open
			// as a new bucket list.
			RegisterDisposable(SelectItems.Cast<IEnumerable<ProximityElement<ItemViewModel>>>().Where(items => items != null && items.Count() > 0).Subscribe(items => {
				if(items.Count() == 1)
				{
					SelectItem.Execute(items.First());
				}
				else
				{
					var bucket = this.BucketViewModelWithItems(items);
					_router.NavigateToItems(bucket, true);
				}

			}));

			SelectItemAtIndex = new ReactiveCommand();
			RegisterDisposable(SelectItemAtIndex);
			// Indexes outside 0..Count-1 are dropped silently.
			RegisterDisposable(SelectItemAtIndex.Cast<int>().Where(index => 0 <= index && index < Items.Count)
				.Select(index => Items.ElementAt(index)).Subscribe(o => SelectItem.Execute(o)));

			DeselectSelectedItem = new ReactiveCommand();
			RegisterDisposable(DeselectSelectedItem);
			RegisterDisposable(DeselectSelectedItem.Subscribe(_ => SelectedItem = null));

			IObservable<bool> nonEmptyObs = IsEmptyObs.Select(empty => !empty);

			SelectNextItem = new ReactiveCommand(nonEmptyObs, true);
			RegisterDisposable(SelectNextItem);
            
			// Next wraps around and only changes SelectedItem, with no navigation. For example,
			// with 3 items at index 2 it moves to 0, and with nothing selected it also picks 0.
			RegisterDisposable(SelectNextItem.Select(_ =>
				{
					var index = 0;
					if(SelectedItem != null)
					{
						int currentSelectedItemIndex = Items.IndexOf(SelectedItem);
						if(currentSelectedItemIndex + 1 < Items.Count)
						{
							index = currentSelectedItemIndex + 1;
						}
						else
						{
							index = 0;
						}
					}
					return index;
				}).Select(index => Items[index]).BindTo(this, self => self.SelectedItem));

			SelectPreviousItem = new ReactiveCommand(nonEmptyObs, true);
			RegisterDisposable(SelectPreviousItem);
            
			// Previous wraps to the last item: from index 0 of 3 it moves to 2. With nothing
			// selected it picks index 0, while a selection missing from Items (IndexOf -1) goes to
			// the last item.
			RegisterDisposable(SelectPreviousItem.Select(_ =>
				{
					int index = 0;
					if(SelectedItem != null)
					{
						int currentSelectedItemIndex = Items.IndexOf(SelectedItem);
						if(currentSelectedItemIndex - 1 >= 0)
						{
							index = currentSelectedItemIndex - 1;
						}
						else
						{
							index = Items.Count - 1;
						}
					}
					return (int)index;
				}).Select(index => Items[index]).BindTo(this, self => self.SelectedItem));

			// These neighbours are recomputed only when SelectedItem changes, not when Items
			// reorders.
			var selectedItemIndexSequence = this.WhenAnyValue(self => self.SelectedItem).Select(item => Items.IndexOf(item));


			RegisterDisposable(selectedItemIndexSequence.Select(index => index-1)
				.Select(indexOfPrevious =>
				{
					if(indexOfPrevious >= 0)
					{
						return Items[indexOfPrevious];
					}
					else
					{
						return default(ProximityElement<ItemViewModel>);
					}
				}).BindTo(this, self => self.ItemBeforeSelectedItem));

			// With nothing selected IndexOf gives -1, so ItemAfterSelectedItem becomes the first
			// item, when there is one, and ItemBeforeSelectedItem becomes null.
			RegisterDisposable(selectedItemIndexSequence.Select(index => index+1)
				.Select(indexOfNext =>
				{
					if(indexOfNext < Items.Count)
					{
						return Items[indexOfNext];
					}
					else
					{
						return default(ProximityElement<ItemViewModel>);
					}
				}).BindTo(this, self => self.ItemAfterSelectedItem));

			var selectedItemChanged = this.ObservableForProperty(self => self.SelectedItem);

			//Make sure the categories of the selected item are shown
			RegisterDisposable(selectedItemChanged.Where(changes => 
				{
					// Acts only while the change still matches the current selection, then runs
					// the hide command on that element's action categories.
					return this.SelectedItem == changes.Value && this.SelectedItem != null && this.SelectedItem.Element != null && this.SelectedItem.Element.ActionCategoriesViewModel != null;
				}).Subscribe(changes => {
					SelectedItem.Element.ActionCategoriesViewModel.HideActionCategoriesCommand.Execute(null);
				}));
		}
		#endregion

		public bool ShouldLoadData
		{
			get
			{
				// True only for a non-bucket list that is empty, has no filters to reset and isn't
				// already showing the loader.
				return !IsBucket && IsEmpty && !FiltersVM.ResetFilters.CanExecute (null) && !this.ShowLoader;

			}
		}
        
		public ReactiveList<ProximityElement<ItemViewModel>> Items
		{
			get
			{
				return _proximityVM.OrderedItems;
			}
		}
        
		public bool LiveDataEnabled { get; set; }

		public bool IsBucket {get; private set;}

		public override bool IsLoadCanceled()
		{
			// Also true before any network load has started, since there is no source yet.
			return _cts == null || _cts.IsCancellationRequested;
		}

		public override bool HasCachedData ()
		{
			// True only when the parent service exists and holds at least one item.
			if (_parent == null)
			{
				return false;
			} 
			else if (_parent.Items == null) 
			{
				return false;
			}
			else if (_parent.Items.ToList ().Count > 0) 
			{
				return true;	
			} 
			else 
			{
				return false;
			}
		}

		public override IObservable<Tuple<Tuple<IEnumerable<Item>, IEnumerable<Filter>, bool, CVWebClientDownloadProgressInformation>, LoadingStatus>> LoadDataAsync(LoadingViewModelLoadDataOptions options)
		{
			if(IsBucket == true)
			{
				return DataObs;
			}
			_parent = Service.Find (_parentID);
			if (options.FromCache) 
			{	
				// Cached loads read the parent's stored items and filters and report them as
				// already finished, with the resources flag false.
				var items = _parent.Items.ToList ().AsEnumerable ();
				var filters = _parent.Filters.ToList ().AsEnumerable ();
				var tuple = Tuple.Create (items, filters, false, new CVWebClientDownloadProgressInformation () { IsFinish = true });
				return Observable.Return (Tuple.Create (tuple, new LoadingStatus () { IsFinished = true }));
			} 
			else 
			{
				// The new source is stored before the old one is canceled, so code reacting to the
				// cancel already sees the new token.
				var original_cts = _cts;
				_cts = new CancellationTokenSource ();
				if (original_cts != null) {
					original_cts.Cancel ();
					original_cts.Dispose ();
				}
				TimeSpan networkTimeout = default(TimeSpan);
				TimeSpan cacheTimeout = default(TimeSpan);
				// Forcing a refresh or live data changes the cache timeout from zero to -1 ms; the
				// network timeout stays zero.
				if (options.ForceRefresh || LiveDataEnabled) {
					cacheTimeout = TimeSpan.FromMilliseconds (-1);
				}
				bool checkUnfinishedDownload = (!options.LiveDataEnabled && !LiveDataEnabled);
				return _client.GetItemsAndFiltersForService (_parentID, networkTimeout, _cts.Token, cacheTimeout, checkUnfinishedDownload)
					.Select (data => Tuple.Create (data, new LoadingStatus () { IsFinished = data.Item4.IsFinish}));
			}
		}

		public override void CancelLoad()
		{
			// Clearing the field makes IsLoadCanceled return true until the next load.
			if (_cts != null && !_cts.IsCancellationRequested) {
				_cts.Cancel ();
				_cts.Dispose ();
				_cts = null;
			}
			if(ResourcesLoadVM != null)
			{
				ResourcesLoadVM.CancelDataLoading.Execute(null);
			}
		}

		void SetupDesignViewModel(IDesignViewModel designViewModel)
		{
			DesignViewModel = designViewModel ?? Assert.ThrowIfNull(DI.GetService<IDesignViewModel>(), "designViewModel");
		}

		protected virtual ProximityElement<ItemViewModel> ApplyStyle(ProximityElement<ItemViewModel> proximityElement, int index)
		{
            		// The row index decides which design the item designer returns.
            		ItemDesignInfo itemStyle = _itemDesigner.DesignForItem(index);
			proximityElement.Element.Design = itemStyle;
			
			return proximityElement;
		}

		CVColor _backgroundColor;
		public CVColor BackgroundColor
		{
			get
			{
				return _backgroundColor;
			}
			protected set
			{
				this.RaiseAndSetIfChanged(ref _backgroundColor, value);
			}
		}

		CVColor _carouselPageIndicatorColor;
		public CVColor CarouselPageIndicatorColor
		{
			get
			{
				return _carouselPageIndicatorColor;
			}
			protected set
			{
				this.RaiseAndSetIfChanged(ref _carouselPageIndicatorColor, value);
			}
		}

		float _cellHeight;
		public float Cellheight
		{
			get
			{
				return _cellHeight;
			}
			protected set
			{
				this.RaiseAndSetIfChanged(ref _cellHeight, value);
			}
		}

		void SetupStyleInfo()
		{
			RegisterDisposable (
				DesignViewModel.ListBackgroundColorObs.BindTo (this, self => self.BackgroundColor));
			RegisterDisposable(
				DesignViewModel.ListEvenCellTextColorObs.BindTo (this, self => self.CarouselPageIndicatorColor));
			// Needs _itemDesigner, so it runs after CommonInit, and it replaces any cell height
			// the constructor set.
			Cellheight = _itemDesigner.EvenDesignInfo.CellHeight;
		}

		bool _showMapButton;
		public bool ShowMapButton
		{
			get
			{
				return _showMapButton;
			}
			set
			{
				this.RaiseAndSetIfChanged(ref _showMapButton, value);
			}
		}

		void SetupShowMapButton()
		{
			OrderItemsUsingUserPosition = new ReactiveCommand ();
			RegisterDisposable (OrderItemsUsingUserPosition);
			RegisterDisposable (OrderItemsUsingUserPosition.Subscribe (_ => {
				if (this.Items != null && this.Items.Count > 0) {
					// Locating the user starts only when at least one item has a valid coordinate.
					if (this.Items.Any (i => i.Coordinate.IsValid)) {
						_proximityVM.StartLocatingUser.Execute (null);
					}
				}
			}));
			// On every list change, thumbnails are shown on all items when any item has one, the
			// map button is recomputed, and user-position ordering is requested again.
			RegisterDisposable (Items.Changed.Subscribe (_ => {
				ShowThumbnail = Items.Any (item => !string.IsNullOrEmpty(item.Element.ThumbnailUrl) || item.Element.Thumbnail != null);
				Items.ForEach (item => item.Element.ShowThumbnail = ShowThumbnail);
				if(ItemsViewModel.Customize.ShouldShowMap != null) {
					// The static hook, when set, overrides the default rule for every instance.
					ShowMapButton = ItemsViewModel.Customize.ShouldShowMap(this, Items);
				} else {
					// Buckets never show the map button by default.
					ShowMapButton = Items.Any (item => item.Coordinate.IsValid) && !this.IsBucket;
				}
				OrderItemsUsingUserPosition.Execute (null);
			}));
		}

		bool _showScanButton;
		public bool ShowScanButton
		{
			get
			{
				return _showScanButton;
			}
			set
			{
				this.RaiseAndSetIfChanged(ref _showScanButton, value);
			}
		}

		void SetupShowScanButton()
		{
			// Only a found treasure-hunt parent shows the scan button; buckets have no parent at
			// this point.
			if (Parent != null && Parent.CellsStyle == Service.CellStyle.TreasureHunt) {
				ShowScanButton = true;
				return;
			}

			ShowScanButton = false;
		}

		public void NavigateToScan() {
			// When no tour router is registered, nothing happens.
			var router = DI.GetService<ITourRouter>();
			if(router != null)
			{
				router.NavigateToQRCodeScanner(DI.GetService<IScanService>(), true);
			}
		}

		public bool ShouldAutomaticallyNavigateToSingleItem { get; set; }

		ItemsViewModel BucketViewModelWithItems(IEnumerable<ProximityElement<ItemViewModel>> items)
		{
			// Unwraps each proximity element back to its Item so the new bucket can rebuild its
			// own view models.
			return CreateBucketViewModelWithItems(items.Select(proximityElement => proximityElement.Element.GetItem()));
		}

		public ItemsViewModel CreateBucketViewModelWithItems(IEnumerable<Item> items)
		{
			return new ItemsViewModel(items, Cellheight, Title, this.DesignViewModel, _itemDesigner, _router)
			{
				_parent = _parent
			};
		}

		string _formattedLastUpdateTime;
		public string FormattedLastUpdateTime
		{
			get
			{
				return _formattedLastUpdateTime;
			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _formattedLastUpdateTime, value);
			}
		}

		CVColor _lastNetworkRequestStatusColor;

		public CVColor LastNetworkRequestStatusColor
		{
			get
			{
				return _lastNetworkRequestStatusColor;
			}

			protected set
			{
				this.RaiseAndSetIfChanged(ref _lastNetworkRequestStatusColor, value);
			}
		}

		public CVColor LastUpdateDateTextColor {
			get;
			set;
		}

		public override void Dispose()
		{
			// Items and CancelItemsOrdering read _proximityVM, so neither can be used after
			// disposal.
			_proximityVM = null;
			base.Dispose ();
		}

		public static class Customize
		{
			/// <summary>
			/// One static hook, taking the view model and its current items, shared by all
			/// instances.
			/// </summary>
			public static Func<ItemsViewModel, IEnumerable<ProximityElement<ItemViewModel>>, bool> ShouldShowMap;
		}
	}
}
