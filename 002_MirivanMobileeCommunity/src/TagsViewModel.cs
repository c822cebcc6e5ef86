/*
 * Loads tags from one of three sources, filters them by the categories the user picks, and ranks
 * them by proximity for display. The sources are a bucket given to the constructor, the local
 * ActiveModel cache, or the RFID client for a category. Each value pushed into DataObs goes to
 * SetupSequence: it builds the category filter options and the filtered tag stream, and that
 * stream feeds _proximityVM, whose OrderedItems are exposed as Tags. SetupSelection's commands
 * read Tags and SelectedTag and navigate through _router. LoadDataAsync, IsLoadCanceled and
 * CancelLoad share _cts to track the remote load in flight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity.Legacy;
using i18nNet;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public class TagsViewModel : LoadingViewModel<IEnumerable<Tag>>
	{
		#region Private attributes
		protected IRFIDRouter _router;
		protected IRFIDClient _client;
		/// <summary>
		/// Null or empty means no category, so the cache and client queries cover all tags; it also
		/// becomes Title.
		/// </summary>
		protected string _category;

		/// <summary>
		/// Token source of the current remote load: replaced on each load and set to null by
		/// CancelLoad.
		/// </summary>
		protected CancellationTokenSource _cts;

		protected ProximityViewModel<Tag> _proximityVM;

		private ProximityElement<Tag> _selectedTag;

		private ReactiveUI.Legacy.ReactiveCommand _navigateToTag;

		private bool _hasFilters;
		/// <summary>
		/// Passed unchanged to the client's GetTags; it stays false for the other constructors.
		/// </summary>
		private bool _includeCircuitTotems;
		#endregion

		#region Public properties
		/// <summary>
		/// Reads _proximityVM, so it throws if read before SetupSequence creates it or after
		/// Dispose clears it.
		/// </summary>
		public ReactiveUI.ReactiveList<ProximityElement<Tag>> Tags => _proximityVM.OrderedItems;
		/// <summary>
		/// Keeps only the tag collection from each DataObs pair and drops the loading status.
		/// </summary>
		public IObservable<IEnumerable<Tag>> TagsLoadedObs => DataObs.Select(d => d.Item1);

		/// <summary>
		/// When true, selecting a tag opens the detail screen for this whole view model instead of
		/// a TagViewModel for that one tag.
		/// </summary>
		public bool ShouldNavigateToTagsDetail { get; set; }

		public ReactiveUI.Legacy.ReactiveCommand SelectTagAtIndex { get; protected set; }
		public ReactiveUI.Legacy.ReactiveCommand SelectTag { get; protected set; }
		public ReactiveUI.Legacy.ReactiveCommand SelectTags { get; protected set; }
		public ReactiveUI.Legacy.ReactiveCommand DeselectSelectedTag { get; protected set; }

		public ReactiveUI.Legacy.ReactiveCommand SelectNextTag { get; protected set; }
		public ReactiveUI.Legacy.ReactiveCommand SelectPreviousTag { get; protected set; }

		public ProximityElement<Tag> SelectedTag
		{
			get { return _selectedTag; }
			set { this.RaiseAndSetIfChanged(ref _selectedTag, value); }
		}

		public ReactiveUI.Legacy.ReactiveCommand OrderItemsUsingUserPosition => _proximityVM.StartLocatingUser;
		public ReactiveUI.Legacy.ReactiveCommand CancelItemsOrdering => _proximityVM.StopLocatingUser;

		public FiltersViewModel FiltersVM { get; protected set; }

		public ReactiveUI.Legacy.ReactiveCommand ShowFilters { get; protected set; }
		#endregion

		#region UI states properties
		public bool HasFilters
		{
			get { return _hasFilters; }
			protected set { this.RaiseAndSetIfChanged(ref _hasFilters, value); }
		}
		#endregion

		#region Constructors
		public TagsViewModel()
		{
			// A null category means this view model loads every tag.
			InitWithCategory(null, null, null);

			SetupSequence();
			SetupSelection();
		}

		public TagsViewModel(string category, IRFIDRouter router = null, IRFIDClient client = null, bool includeCircuitTotems = false)
		{
			_includeCircuitTotems = includeCircuitTotems;
			InitWithCategory(category, router, client);

			SetupSequence();
			SetupSelection();
		}

		public TagsViewModel(IEnumerable<Tag> bucket, string title = null, IRFIDRouter router = null)
		{
			InitWithBucket(bucket, router, title);

			SetupSequence();
			SetupSelection();

			// Pushed only after SetupSequence has subscribed to DataObs, so the filter and
			// proximity pipelines receive the bucket as finished data.
			DataObs.OnNext(Tuple.Create(bucket, new LoadingStatus { IsFinished = true }));
		}

		protected void InitWithBucket(IEnumerable<Tag> bucket, IRFIDRouter router, string title)
		{
			if (bucket == null)
				throw new ArgumentNullException(nameof(bucket));

			SetupRouter(router);

			SetupStatusTexts();

			if (title != null)
				Title = title;
			else
				Title = "tag".Translate().Pluralize((uint)bucket.Count(), "tags".Translate());
		}

		private void InitWithCategory(string category, IRFIDRouter router, IRFIDClient client)
		{
			// Only this path resolves an IRFIDClient; InitWithBucket sets up the router alone.
			SetupClient(client);
			SetupRouter(router);

			_category = category;
			Title = _category;

			SetupStatusTexts();
		}

		/// <summary>
		/// Provides an internal strongly typed API client if it is not defined in the constructor.
		/// </summary>
		private void SetupClient(IRFIDClient client)
		{
			// The constructor argument wins; DI is used only when it is null, and it throws if
			// neither supplies one.
			_client = client ?? DI.GetService<IRFIDClient>();

			if (_client == null)
				throw new ArgumentNullException(nameof(client), "TagsViewModel requires an IRFIDClient to work. Please provide one in the constructor or inject one with `RxApp.MutableResolver.RegisterConstant(/* your client */, typeof(IRFIDClient))`.");
		}

		/// <summary>
		/// Provides an internal strongly typed router if it is not defined in the constructor.
		/// </summary>
		private void SetupRouter(IRFIDRouter router)
		{
			_router = router ?? DI.GetService<IRFIDRouter>();

			if (_router == null)
				throw new ArgumentNullException(nameof(router), "TagsViewModel requires an IRFIDRouter to work. Please provide one in the constructor or inject one with `RxApp.MutableResolver.RegisterConstant(/* your router */, typeof(IRFIDRouter))`.");
		}

		private void SetupStatusTexts()
		{
			LoadingStatusText = "tags_loading_description".Translate();
			NoDataStatusText = "no_tags_description".Translate();
			// Empty, so nothing is shown once loading succeeds.
			SuccessStatusText = "";
			ErrorStatusText = "error_occured".Translate();
		}

		private void SetupSelection()
		{
			ShouldNavigateToTagsDetail = false;

			// Navigate to selection command

			_navigateToTag = new ReactiveUI.Legacy.ReactiveCommand();
			RegisterDisposable(_navigateToTag);

			// Null selections and elements without a Tag are dropped here, after SelectTag has
			// already stored them in SelectedTag.
			var ntDisp = _navigateToTag
				.Cast<ProximityElement<Tag>>()
				.Where(tag => tag != null && tag.Element != null)
				.Subscribe(tag =>
				{
					if (ShouldNavigateToTagsDetail)
						_router.NavigateToTagsDetail(this, animated: true);
					else
						_router.NavigateToTag(new TagViewModel(tag.Element), animated: true);
				});
			RegisterDisposable(ntDisp);

			// Select tag command

			SelectTag = new  ReactiveUI.Legacy.ReactiveCommand();
			RegisterDisposable(SelectTag);

			// SelectedTag is set before navigation, so the selection changes even when the
			// navigation filter then drops the value.
			var selectTagDisp = SelectTag.Cast<ProximityElement<Tag>>()
			                             .Do(tag => SelectedTag = tag)
			                             .Subscribe(x => _navigateToTag.Execute(x));
			RegisterDisposable(selectTagDisp);

			// Select tags command

			SelectTags = new ReactiveUI.Legacy.ReactiveCommand();
			RegisterDisposable(SelectTags);

			// Null or empty input is ignored. A single element goes through SelectTag, so it is
			// selected and navigated to. Several elements open the tags list without changing
			// SelectedTag.
			var selectTagsDisp = SelectTags.Cast<IEnumerable<ProximityElement<Tag>>>()
			                               .Where(tags => tags != null && tags.Count() > 0)
			                               .Subscribe(tags =>
									       {
											   if (tags.Count() == 1)
												   SelectTag.Execute(tags.First());
											   else
											   {
												   var tagsArray = tags.Select(el => el.Element).ToArray();
												   _router.NavigateToTags(tagsArray, animated: true);
											   }
									       });
			RegisterDisposable(selectTagsDisp);

			// Select tag at index command

			SelectTagAtIndex = new ReactiveUI.Legacy.ReactiveCommand();
			RegisterDisposable(SelectTagAtIndex);

			// An out-of-range index is silently ignored; for example, index 5 with five tags is
			// dropped.
			var selectTagAtIndexDisp = SelectTagAtIndex
				.Cast<int>()
				.Where(index => (0 <= index && index < Tags.Count))
				.Select(index => Tags.ElementAt(index))
				.Subscribe(x => SelectTag.Execute(x));
			RegisterDisposable(selectTagAtIndexDisp);

			// Deselect selected tag command

			DeselectSelectedTag = new ReactiveUI.Legacy.ReactiveCommand();
			RegisterDisposable(DeselectSelectedTag);
			var deselectDisp = DeselectSelectedTag.Subscribe(_ => SelectedTag = null);
			RegisterDisposable(deselectDisp);

			// Select next tag command

			var isEmptyOrNullObs = IsEmptyObs.Select(empty => !empty);

			SelectNextTag = new ReactiveUI.Legacy.ReactiveCommand(isEmptyOrNullObs);
			RegisterDisposable(SelectNextTag);

			// Wraps to the first tag. With three tags: selected index 2 gives 3, which is not
			// below 3, so 0. No selection, or a selection no longer in Tags, gives IndexOf -1, so
			// also 0.
			var selectNextDisp = (from _ in SelectNextTag
				                  let index = SelectedTag != null ? Tags.IndexOf(SelectedTag) : -1
				                  let nextIndex = (0 <= index && index + 1 < Tags.Count) ? index + 1 : 0
				                  select Tags[nextIndex])
				.BindTo(this, self => self.SelectedTag);
			RegisterDisposable(selectNextDisp);

			// Select previous tag command

			SelectPreviousTag = new ReactiveUI.Legacy.ReactiveCommand(isEmptyOrNullObs);
			RegisterDisposable(SelectPreviousTag);

			// No selection picks index 0, not the last tag. Index 0 wraps to Count-1; with three
			// tags that is 2. A selection missing from Tags gives IndexOf -1, then -2, so also
			// Count-1.
			var selectPreviousDisp = (from _ in SelectPreviousTag
			                          let index = SelectedTag != null ? Tags.IndexOf(SelectedTag) : 0
			                          let nextIndex = SelectedTag == null ? 0 : (0 <= index - 1) ? index - 1 : Tags.Count - 1
				                      select Tags[nextIndex])
				.BindTo(this, self => self.SelectedTag);
			RegisterDisposable(selectPreviousDisp);
		}

		private void SetupSequence()
		{
			var tagsObs = DataObs.Select(tags => tags.Item1);

			// Categories held by every tag are left out because choosing them would filter
			// nothing. Example: tags {A,B} and {A} offer only B. If any tag has null Categories,
			// All fails for every category, so all are kept.
			var categoriesFiltersObs = from tags in tagsObs
									   let distinctCategories = tags.Where(t => t.Categories != null)
																	.SelectMany(el => el.Categories).Distinct()
																	.Where(cat => !tags.All(tag => tag.Categories != null && tag.Categories.Contains(cat)))
				                       select new List<Filter> {
				                           new Filter {
					                           Hint = "tags_select_a_category_hint".Translate(),
					                           Id = "Categories",
					                           Options = distinctCategories.ToList(),
					                           SelectAllText = "tags_select_all_categories".Translate(),
					                           Title = "Categories",
					                           Type = FilterType.MultiChoice
				                           }
			                       };

			FiltersVM = new FiltersViewModel(categoriesFiltersObs);
			RegisterDisposable(FiltersVM);

			// HasFilters follows the filters view model's ShowData, and it also enables
			// ShowFilters.
			var hasFiltersDisposable = FiltersVM.WhenAnyValue(fvm => fvm.ShowData)
									 .BindTo(this, self => self.HasFilters);
			RegisterDisposable(hasFiltersDisposable);

			// StartWith supplies an empty selection, so CombineLatest emits the unfiltered tags as
			// soon as the first data arrives.
			var selectedFiltersObs = FiltersVM.WhenAnyValue(vm => vm.Criteria)
											  .Where(criteria => criteria != null)
									          .Select(criteria => criteria.Select(x => x.SelectedOption).ToList())
									          .StartWith(new List<string>());

			// Matching is OR: a tag passes if it has any selected category. When any category is
			// selected, tags with null Categories are dropped.
			var filteredTagsObs = tagsObs.CombineLatest(selectedFiltersObs, (tags, selectedCategories) =>
			                      selectedCategories != null && selectedCategories.Count > 0
									? tags.Where(tag => tag.Categories != null && selectedCategories.Any(cat => tag.Categories.Contains(cat))).ToList()
									: tags.ToList());

			_proximityVM = new ProximityViewModel<Tag>(filteredTagsObs);
			RegisterDisposable(_proximityVM);

			// IsEmpty follows the ordered, filtered list, so an active filter that removes every
			// tag makes the view empty.
			var bindingDisposable = Tags.WhenAnyValue(tags => tags.Count)
				                        .Select(count => count == 0)
				                        .BindTo(this, self => self.IsEmpty);
			RegisterDisposable(bindingDisposable);

			ShowFilters = new ReactiveUI.Legacy.ReactiveCommand(this.WhenAnyValue(self => self.HasFilters));
			RegisterDisposable(ShowFilters);
			var filtersDisp = ShowFilters.Subscribe(_ => _router.NavigateToFilters(FiltersVM, NavigationContext.Default));
			RegisterDisposable(filtersDisp);
		}
		#endregion

		#region LoadingViewModel<IEnumerable<Tag>> Functions
		public override IObservable<Tuple<IEnumerable<Tag>, LoadingStatus>> LoadDataAsync(LoadingViewModelLoadDataOptions options)
		{
			// The cache path matches by substring of CategoriesAsString and returns an already
			// finished status without touching _cts.
			if (options.FromCache)
				return Observable.Return((!string.IsNullOrEmpty(_category)) ? ActiveModel<Tag>.Where(tag => tag.CategoriesAsString.Contains(_category), 0, 20).ToList()
				                                                            : ActiveModel<Tag>.All(0, 20).ToList())
				                 .Select(data => Tuple.Create((IEnumerable<Tag>)data, new LoadingStatus { IsFinished = true }));

			// Cancels and disposes the previous request's token first, so only the newest remote
			// load can still complete uncanceled.
			var _oldCts = _cts;
			_cts = new CancellationTokenSource();

			if (_oldCts != null)
			{
				_oldCts.Cancel();
				_oldCts.Dispose();
			}

			// Passed to the client with the token; the client applies the timeout.
			var timeout = TimeSpan.FromSeconds(10.0);

			return _client.GetTags(_category, timeout, _cts.Token, _includeCircuitTotems)
			              .Select(data => Tuple.Create((IEnumerable<Tag>)data, new LoadingStatus { IsFinished = true }));
		}
		public override bool IsLoadCanceled()
		{
			// No token counts as canceled, which covers the time after CancelLoad and before any
			// remote load.
			return _cts == null || _cts.IsCancellationRequested;
		}
		public override bool HasCachedData()
		{
			// Repeats the cache query of LoadDataAsync, so it reports whether that path would
			// return anything.
			return (!string.IsNullOrEmpty(_category)) ? ActiveModel<Tag>.Where(tag => tag.CategoriesAsString.Contains(_category), 0, 20).ToList().Count > 0
			                                          : ActiveModel<Tag>.All(0, 20).ToList().Count > 0;
		}
		public override void CancelLoad()
		{
			// Setting it to null keeps a second call from touching a disposed source and makes
			// IsLoadCanceled return true.
			if (_cts != null && !_cts.IsCancellationRequested)
			{
				_cts.Cancel();
				_cts.Dispose();
				_cts = null;
			}
		}
		#endregion

		#region IDisposable Implementation

		public override void Dispose()
		{
			// After this, Tags and the ordering commands throw because they read the cleared
			// field.
			_proximityVM = null;

			base.Dispose();
		}
		#endregion
	}
}
