/*
 * Drives a filter-refinement screen. It turns each emitted set of Filter models into a flat list
 * of row view models and lets the view select, deselect or toggle rows by index. It publishes the
 * chosen rows as FilterCriterion values. Every change to the choices pushes a signal through one
 * subject, which recomputes whether reset and update are allowed and whether the rows differ from
 * the last saved snapshot, and can apply criteria at once. Snapshots are clones, so editing the
 * live rows leaves them intact, and the constructor's setup order matters because loading runs
 * commands that must already exist.
 */
using System;
using ReactiveUI;
using ReactiveUI.Legacy;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Collections.Generic;
using System.Reactive.Linq;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveCommand = ReactiveUI.Legacy.ReactiveCommand;

namespace Mirivan.Mobile.eCommunity
{
	public class FiltersViewModel : BaseViewModel
	{
		#region Public properties

		bool _showData;
		/// <summary>
		/// Bound in SetupLoading to whether Filters has any rows; StatusText holds the empty-list
		/// message.
		/// </summary>
		public bool ShowData
		{
			get { return _showData; }
			protected set { this.RaiseAndSetIfChanged(ref _showData, value); }
		}

		string _statusText;
		public string StatusText
		{
			get { return _statusText; }
			protected set { this.RaiseAndSetIfChanged(ref _statusText, value); }
		}

		/// <summary>
		/// Live, editable rows. When a single-choice option is chosen, its sibling options move out
		/// into _removedFilters, so row indexes shift as selections change.
		/// </summary>
		ReactiveList<FilterInfoViewModel> _filters = null;
		public ReactiveList<FilterInfoViewModel> Filters
		{
			get { return _filters; }
			set { this.RaiseAndSetIfChanged(ref _filters, value); }
		}

		/// <summary>
		/// Legacy commands: each Execute pushes its argument, an int row index for these three, to
		/// the subscriptions in SetupSelection. Indexes outside 0..Count-1 are dropped silently.
		/// </summary>
		public ReactiveCommand SelectFilterAtIndex { get; protected set; }
		public ReactiveCommand DeselectFilterAtIndex { get; protected set; }
		public ReactiveCommand ToggleFilterAtIndex { get; protected set; }
		public ReactiveCommand ResetFilters { get; protected set; }

		/// <summary>
		/// -1 means no scroll request. RemoveSimilarFilterInfos sets a target and immediately
		/// resets it to -1, so each removal raises a change even when the target repeats.
		/// </summary>
		int _filterIndexToScrollTo = -1;
		public int FilterIndexToScrollTo
		{
			get { return _filterIndexToScrollTo; }
			set { this.RaiseAndSetIfChanged(ref _filterIndexToScrollTo, value); }
		}

		public ReactiveCommand UpdateCriteria { get; protected set; }

		/// <summary>
		/// Result of UpdateCriteria, set from a task-pool computation.
		/// </summary>
		FilterCriterion[] _criteria;
		public FilterCriterion[] Criteria
		{
			get { return _criteria; }
			protected set { this.RaiseAndSetIfChanged(ref _criteria, value); }
		}

		public Service _serviceParent;
		public Service ServiceParent
		{
			get { return _serviceParent; }
			set { this.RaiseAndSetIfChanged(ref _serviceParent, value); }
		}

		/// <summary>
		/// SaveState snapshots the live and removed rows; RestoreState puts that snapshot back.
		/// </summary>
		public ReactiveCommand SaveState { get; protected set; }
		public ReactiveCommand RestoreState { get; protected set; }

		bool _hasUpdates;
		/// <summary>
		/// True when the live rows differ item by item from SavedState; recomputed on each choice
		/// signal.
		/// </summary>
		public bool HasUpdates
		{
			get { return _hasUpdates; }
			protected set { this.RaiseAndSetIfChanged(ref _hasUpdates, value); }
		}

		CVColor _backgroundColor;
		public CVColor BackgroundColor
		{
			get { return _backgroundColor; }
			protected set { this.RaiseAndSetIfChanged(ref _backgroundColor, value); }
		}

		CVImage _refineButtonIcon;
		public CVImage RefineButtonIcon
		{
			get { return _refineButtonIcon; }
			protected set { this.RaiseAndSetIfChanged(ref _refineButtonIcon, value); }
		}

		CVColor _resetButtonTextColor;
		public CVColor ResetButtonTextColor
		{
			get { return _resetButtonTextColor; }
			protected set { this.RaiseAndSetIfChanged(ref _resetButtonTextColor, value); }
		}

		public string CancelButtonText { get; protected set; }
		public string ResetButtonText { get; protected set; }
		public string ValidateButtonText { get; protected set; }

		/// <summary>
		/// When true, every choice signal runs UpdateCriteria straight away instead of waiting for
		/// an explicit command.
		/// </summary>
		public bool ShouldApplyCriteriaImmediately { get; set; }

		#endregion


		#region Private and protected properties

		FilterDesignViewModel _optionsFilterDesignVM;
		FilterDesignViewModel _sectionsFilterDesignVM;
		FilterCustomPeriodDesignViewModel _customPeriodDesignVM;

		/// <summary>
		/// _removedFilters holds sibling options hidden by a single-choice selection.
		/// _initialFilters is the unedited baseline from the last load, used to decide whether
		/// reset is possible and to find the default custom period dates.
		/// </summary>
		List<FilterInfoViewModel> _removedFilters;
		FilterInfoViewModel[] _initialFilters;

		/// <summary>
		/// Clone snapshots taken by SaveState and on load, read by RestoreState and HasUpdates.
		/// </summary>
		FilterInfoViewModel[] _savedRemovedFilters;
		FilterInfoViewModel[] _savedState;
		FilterInfoViewModel[] SavedState
		{
			get { return _savedState; }
			set { this.RaiseAndSetIfChanged(ref _savedState, value); }
		}

		/// <summary>
		/// Single change signal, raised after selections, deselections, resets, restores and custom
		/// period edits. It drives canReset, canUpdate, HasUpdates and the immediate-apply option.
		/// </summary>
		ISubject<System.Reactive.Unit> _choiceUpdate = new Subject<System.Reactive.Unit>();

		IECommunityRouter _router;
		IAnalyticsClient _analytics;
		/// <summary>
		/// Subscriptions to the custom period row being edited. They are kept apart from the
		/// registered disposables and released in Dispose, or when another custom period row is
		/// opened.
		/// </summary>
		System.Reactive.Disposables.CompositeDisposable _customFilterActiveObserving;

		#endregion


		public FiltersViewModel(IObservable<IEnumerable<Filter>> filtersObs, IECommunityRouter router = null)
		{
			Assert.ThrowIfNull(filtersObs, "filtersObs");

			Title = "refine".Translate();
			StatusText = "no_filters".Translate();
			Filters = new ReactiveList<FilterInfoViewModel>();
			ShouldApplyCriteriaImmediately = false;

			_removedFilters = new List<FilterInfoViewModel>();

			_analytics = DI.GetService<IAnalyticsClient> ();
			// An explicit router wins; otherwise one must be registered in DI, or construction
			// throws.
			_router = router ?? Assert.ThrowIfNull(DI.GetService<IECommunityRouter>(), "router");

			// Commands are created before SetupLoading subscribes, since an emission that arrives
			// at once runs ToggleFilterAtIndex, SaveState and UpdateCriteria.
			// SetupRefineButtonIcon needs ResetFilters from SetupReset.
			SetupFilterDesignVM();
			SetupSelection();
			SetupReset();
			SetupCriteriaUpdate();
			SetupStates();
			SetupLoading(filtersObs);
			SetupRestoration();
			SetupTexts();
			SetupRefineButtonIcon();
		}


		#region Overrided methods

		public override void Dispose()
		{
			base.Dispose();
			DisposeCustomPeriodFilterObservation();
		}

		#endregion


		#region Setups

		void SetupFilterDesignVM()
		{
			// Section rows and option rows get separate color pairs; the custom period row reuses
			// the section colors.
			var designVM = DI.GetService<IDesignViewModel>();
			_optionsFilterDesignVM = new FilterDesignViewModel(designVM.FilterBackgroundColor, designVM.FilterOptionsTextColor);
			_sectionsFilterDesignVM = new FilterDesignViewModel(designVM.FilterSectionBackgroundColor, designVM.FilterSectionTextColor);
			_customPeriodDesignVM = new FilterCustomPeriodDesignViewModel (designVM.FilterSectionBackgroundColor, designVM.FilterSectionTextColor);

			BackgroundColor = designVM.FilterBackgroundColor;
			ResetButtonTextColor = designVM.FilterOptionsTextColor;
		}


		/// <summary>
		/// Set on each load to true when every filter is single-choice or news, which lets
		/// UpdateCriteria accept an empty selection.
		/// </summary>
		public bool AllFilterAreSimpleChoice;
		void SetupLoading(IObservable<IEnumerable<Filter>> filtersObs)
		{
			IDisposable observation = null;

			// Register filter info view models
			observation = filtersObs
				.Where(f => f != null)
				.Subscribe(filters => {
					AllFilterAreSimpleChoice = filters.All (x => x.Type == FilterType.SingleChoice || x.Type == FilterType.News);
					// Each emission rebuilds everything: the removed rows, baseline, live rows and
					// saved snapshot all start fresh.
					_removedFilters.Clear();
					
					_initialFilters = FilterInfoViewModel.FromFilters(filters, _sectionsFilterDesignVM, _optionsFilterDesignVM, _customPeriodDesignVM)
					                                     .ToArray();
					Filters.Clear();
					
					// Live rows and the saved snapshot are separate clones of the baseline, so
					// selecting rows never alters _initialFilters or SavedState.
					Filters.AddRange(_initialFilters.Select(f => f.Clone() as FilterInfoViewModel));
					SavedState = _initialFilters.Select(f => f.Clone() as FilterInfoViewModel).ToArray();
					_savedRemovedFilters = new FilterInfoViewModel[0];
					// Defaults run after the rows exist and go through the toggle command, so the
					// same single-choice removal and multi-choice rules apply as for a tap.
					SelectDefaultOptions(filters);
			});
			RegisterDisposable(observation);

			// Show filter list if Filters is not empty
			observation = Filters.WhenAnyValue(f => f.Count)
			                     .Select(count => count > 0)
			                     .BindTo(this, self => self.ShowData);
			RegisterDisposable(observation);
		}

		/// <summary>
		/// SelectedOptionIndex counts among that filter's option rows ordered by Order; index 1
		/// picks the option with the second-lowest Order, and its current position in Filters is
		/// toggled. After the hook or any default selection, the result is saved as the comparison
		/// state and criteria are recomputed.
		/// </summary>
		void SelectDefaultOptions(IEnumerable<Filter> filters) {
			foreach (var filter in filters) {
				if (filter.SelectedOptionIndex.HasValue) {
					var newInfo = Filters.Where(f => f.IsAnOption && f.Model == filter)
					                          			.OrderBy (f => f.Order)
					                          			.ElementAt(filter.SelectedOptionIndex.Value);
					ToggleFilterAtIndex.Execute(Filters.IndexOf(newInfo));
				}
			}

			if (filters != null && filters.Count() > 0 && Customize.CustomizeDefaultFilters != null) {
				// The hook gets the service id and a copy of the rows and returns row indexes.
				// These are toggled in the order returned against the live list, which may shrink
				// between toggles as single-choice siblings are removed.
				foreach (var indexOfChoiceToToggle in Customize.CustomizeDefaultFilters(ServiceParent.CustomId, Filters.ToList())) {
					ToggleFilterAtIndex.Execute(indexOfChoiceToToggle);
				}
				SaveState.Execute(null);
				UpdateCriteria.Execute(null);
			}

			//Select the filters when the default are selected
			if (filters.Any(f => f.SelectedOptionIndex.HasValue)) {
				SaveState.Execute(null);
				UpdateCriteria.Execute(null);
			}
		}

		/// <summary>
		/// Static hook shared by all instances; a null value means no custom defaults.
		/// </summary>
		public static class Customize {
			#region Default filters

			public static Func<string, List<FilterInfoViewModel>, List<int>> CustomizeDefaultFilters;

			#endregion
		}

		void SetupSelection()
		{
			IDisposable observation = null;

			// Select
			SelectFilterAtIndex = new ReactiveCommand();
			RegisterDisposable(SelectFilterAtIndex);

			// Only option rows are selected here. A custom period row opens its editor instead and
			// is selected later through its IsActive state.
			observation = SelectFilterAtIndex.Cast<int>()
				.Where(index => 0 <= index && index < Filters.Count)
				.Subscribe(index => {
					if(Filters[index].IsAnOption && !NavigateToFilterIfNeeded(index))
					{
						SelectFilterInfo(index);
						_choiceUpdate.OnNext(Unit.Default);
					}
				});
			RegisterDisposable(observation);


			// Deselect
			DeselectFilterAtIndex = new ReactiveCommand();
			RegisterDisposable(DeselectFilterAtIndex);

			observation = DeselectFilterAtIndex.Cast<int>()
				.Where(index => 0 <= index && index < Filters.Count)
				.Subscribe(index => {
					// There is no IsAnOption check here; DeselectFilterInfo ignores non-option
					// rows itself.
					if(!NavigateToFilterIfNeeded(index))
					{
						DeselectFilterInfo(index);
						_choiceUpdate.OnNext(Unit.Default);
					}
				});
			RegisterDisposable(observation);


			// Toggle
			ToggleFilterAtIndex = new ReactiveCommand();
			RegisterDisposable(ToggleFilterAtIndex);

			observation = ToggleFilterAtIndex.Cast<int>()
				.Where(index => 0 <= index && index < Filters.Count)
				.Subscribe(index => {
					// The command is picked by IsChosen. The analytics event is sent for any
					// in-range row, option or not.
					var filterInfo = Filters[index] as FilterInfoViewModel;
					if(filterInfo.IsAnOption)
					{
						if(filterInfo.IsChosen)
							DeselectFilterAtIndex.Execute(index);
						else
							SelectFilterAtIndex.Execute(index);
					}

					if(_analytics != null)
						_analytics.SendEvent(AnalyticsEvents.Events.FilterOptionSelected(filterInfo.Title));
				});
			RegisterDisposable(observation);
		}

		/// <summary>
		/// For non-multi types, the chosen row stays and its siblings are hidden. In a multi-choice
		/// group the first row acts as "all": choosing it chooses every sibling, and choosing a
		/// sibling chooses it once all others are chosen. For example, in [All, A, B] with B
		/// already chosen, selecting A (index 1) leaves both siblings chosen, so All becomes
		/// chosen.
		/// </summary>
		void SelectFilterInfo(int index)
		{
			var filterInfo = Filters[index];
			if(filterInfo.IsChosen) return;

			filterInfo.IsChosen = true;

			if(filterInfo.Model.Type != FilterType.MultiChoice)
			{
				RemoveSimilarFilterInfos(filterInfo);
				return;
			}

			var similarFilterInfos = GetSimilarFilterInfos(filterInfo, Filters, true);
			if(similarFilterInfos.IndexOf(filterInfo) == 0)
			{
				SelectAllSimilarFilterInfos(similarFilterInfos);
				return;
			}

			SelectFirstFilterInfoIfOthersAreSelected(similarFilterInfos);
		}

		/// <summary>
		/// The list is rebuilt without the siblings, replacing all rows in one Clear/AddRange. The
		/// siblings are unchosen first, so they come back unselected.
		/// </summary>
		void RemoveSimilarFilterInfos(FilterInfoViewModel filterInfo)
		{
			var similarFilterInfos = GetSimilarFilterInfos(filterInfo, Filters, false);

			similarFilterInfos.ForEach(f => f.IsChosen = false);
			_removedFilters.AddRange(similarFilterInfos);

			var newFilters = Filters.ToList();
			foreach(var f in similarFilterInfos)
				newFilters.Remove(f);

			Filters.Clear();
			Filters.AddRange(newFilters);

			// Pulse that asks the view to scroll to the row before the chosen one, then clears the
			// request.
			FilterIndexToScrollTo = Filters.IndexOf(filterInfo) - 1;
			FilterIndexToScrollTo = -1;
		}

		void SelectFirstFilterInfoIfOthersAreSelected(List<FilterInfoViewModel> similarFilterInfos)
		{
			if(!similarFilterInfos[0].IsChosen)
			{
				var totalOfSimilarFilters = similarFilterInfos.Count - 1;
				var totalOfSelectedFilters = similarFilterInfos.Where((f, i) => i != 0 && f.IsChosen)
				                                               .Count();

				if(totalOfSelectedFilters == totalOfSimilarFilters)
					similarFilterInfos[0].IsChosen = true;
			}
		}

		void SelectAllSimilarFilterInfos(List<FilterInfoViewModel> similarFilterInfos)
		{
			similarFilterInfos.ForEach(f => f.IsChosen = true);
		}

		/// <summary>
		/// Rows are similar when both are options of the same Filter model. The result keeps source
		/// order, so its first item is the group's first row.
		/// </summary>
		List<FilterInfoViewModel> GetSimilarFilterInfos(FilterInfoViewModel filterInfo, IEnumerable<FilterInfoViewModel> source, bool shouldIncludePassedInFilterInfo)
		{
			if(shouldIncludePassedInFilterInfo)
			{
				return source.Where(f =>
				{
					return f.IsAnOption && f.Model == filterInfo.Model;
				}).ToList();
			}

			return source.Where(f =>
			{
				return f.IsAnOption && f.Model == filterInfo.Model && !f.Equals(filterInfo);
			}).ToList();
		}

		/// <summary>
		/// Mirror of SelectFilterInfo. A non-multi row brings its hidden siblings back around it.
		/// In a multi-choice group, clearing the first row clears every sibling, and clearing any
		/// other row clears only the first row.
		/// </summary>
		void DeselectFilterInfo(int index)
		{
			var filterInfo = Filters[index];
			if(!filterInfo.IsAnOption || !filterInfo.IsChosen) return;

			filterInfo.IsChosen = false;

			if(filterInfo.Model.Type != FilterType.MultiChoice)
			{
				RestoreRemovedFilterInfoWhichAreSimilarTo(filterInfo, index);
				return;
			}

			var similarFilterInfos = GetSimilarFilterInfos(filterInfo, Filters, true);
			if(similarFilterInfos.IndexOf(filterInfo) == 0)
			{
				UnselectSimilarFilterInfos(similarFilterInfos);
				return;
			}

			UnselectSelectAllFilterInfo(similarFilterInfos);
		}

		/// <summary>
		/// Siblings go back on either side of the row by Order. For options with Order 1–4 and
		/// Order 3 deselected at index 5, Orders 1 and 2 are inserted at 5, pushing it to 7, and
		/// Order 4 goes in at 5 + 2 + 1 = 8. Every removed row of this model leaves
		/// _removedFilters.
		/// </summary>
		void RestoreRemovedFilterInfoWhichAreSimilarTo(FilterInfoViewModel filterInfo, int index)
		{
			var similarFilterInfos = GetSimilarFilterInfos(filterInfo, _removedFilters, false);

			_removedFilters.RemoveAll(f => f.Model == filterInfo.Model);

			var  previousFilters = similarFilterInfos.Where(f => f.Order < filterInfo.Order);
			var nextFilters = similarFilterInfos.Where(f => f.Order > filterInfo.Order);

			Filters.InsertRange(index, previousFilters);
			Filters.InsertRange(index + previousFilters.Count() + 1, nextFilters); 
		}

		void UnselectSimilarFilterInfos(List<FilterInfoViewModel> similarFilterInfos)
		{
			similarFilterInfos.ForEach(f => f.IsChosen = false);
		}

		void UnselectSelectAllFilterInfo(List<FilterInfoViewModel> similarFilterInfos)
		{
			similarFilterInfos[0].IsChosen = false;
		}

		/// <summary>
		/// Returns true after opening the custom period editor, which tells the caller to skip the
		/// direct select or deselect.
		/// </summary>
		bool NavigateToFilterIfNeeded(int index)
		{
			var filterInfoVM = Filters[index];

			if(filterInfoVM is FilterInfoCustomPeriodViewModel)
			{
				var customPeriodVM = filterInfoVM as FilterInfoCustomPeriodViewModel;
				// Only one custom period is tracked at a time, and the earlier subscription is
				// dropped first. The row's position is looked up again on each active state change.
				DisposeCustomPeriodFilterObservation();

				_customFilterActiveObserving = new System.Reactive.Disposables.CompositeDisposable();
				_customFilterActiveObserving.Add(ObserveCustomPeriodFilterActiveState(customPeriodVM, index));
				_customFilterActiveObserving.Add(ObserveCustomPeriodFilterUpdates(customPeriodVM));

				_router.NavigateToFiltersCustomPeriod(customPeriodVM, NavigationContext.Default);
				return true;
			}

			return false;
		}

		IDisposable ObserveCustomPeriodFilterActiveState(FilterInfoCustomPeriodViewModel customPeriod, int index)
		{
			// ObservableForProperty skips the current value, so only later IsActive changes act; a
			// row no longer in Filters is ignored.
			return customPeriod.ObservableForProperty(x => x.IsActive, activeValue => activeValue)
			                   .Subscribe(isActive => {
									var currentIndex = Filters.IndexOf(customPeriod);
									if (currentIndex < 0) return;
									if (isActive)
									   	SelectFilterInfo(currentIndex);
								   	else
									   	DeselectFilterInfo(currentIndex);
									_choiceUpdate.OnNext(Unit.Default);
			                   });
		}

		IDisposable ObserveCustomPeriodFilterUpdates(FilterInfoCustomPeriodViewModel customPeriod)
		{
			// WhenAnyValue emits the current dates on subscribe, so opening the editor raises one
			// choice signal immediately and then one per date change.
			return customPeriod.WhenAnyValue(x => x.BeginDate, x => x.EndDate, (_, __) => System.Reactive.Unit.Default)
			                   .Subscribe(_ => _choiceUpdate.OnNext(Unit.Default));
		}

		void DisposeCustomPeriodFilterObservation()
		{
			if(_customFilterActiveObserving != null) 
			{
				_customFilterActiveObserving.Dispose();
				_customFilterActiveObserving = null;
			}
		}

		void SetupReset()
		{
			IDisposable observation = null;

			// Setup CanReset observable and command
			var canReset = _choiceUpdate.Select(_ => !_initialFilters.SequenceEqual(Filters.ToArray()))
				                        .StartWith(false);
			ResetFilters = new ReactiveCommand(canReset);
			RegisterDisposable(ResetFilters);

			// Register command execution
			observation = ResetFilters.Subscribe(_ => {
				// Multi-choice options all become chosen, including each group's first row, which
				// matches the all-chosen state.
				foreach(var filterInfo in Filters.Where(f => f.Model.Type == FilterType.MultiChoice && f.IsAnOption))
					filterInfo.IsChosen = true;
				
				// Non-multi rows are collected first because each deselection inserts siblings
				// back and shifts positions. For that reason the index is looked up again for each
				// row.
				var previouslySelectedFilters = Filters.Where(f => f.IsAnOption && f.IsChosen &&
				                                                   f.Model.Type != FilterType.MultiChoice)
				                                       .ToList();
				var firstFilterIndex = -1;

				foreach(var filterInfo in previouslySelectedFilters)
				{
					firstFilterIndex = Filters.IndexOf(filterInfo);
					DeselectFilterInfo(firstFilterIndex);

					// A custom period row also gets its dates back from the baseline's first
					// custom period row.
					var customPeriodVM = filterInfo as FilterInfoCustomPeriodViewModel;
					if (customPeriodVM != null)
					{
						var defaultCustomPeriodVM = FindInitialCustomPeriod();
						customPeriodVM.UpdateBeginDate(defaultCustomPeriodVM.BeginDate);
						customPeriodVM.UpdateEndDate(defaultCustomPeriodVM.EndDate);
					}
				}

				_choiceUpdate.OnNext(Unit.Default);
			});
			RegisterDisposable(observation);
		}

		FilterInfoCustomPeriodViewModel FindInitialCustomPeriod()
		{
			return _initialFilters.FirstOrDefault(f => f is FilterInfoCustomPeriodViewModel) as FilterInfoCustomPeriodViewModel;
		}

		void SetupCriteriaUpdate()
		{
			IDisposable observation = null;

			// Setup CanUpdate observable and command
			var canUpdate = _choiceUpdate.Select(_ => Filters.Where(f => f.IsAnOption && f.IsChosen &&
			                                                             !f.IsSelectAllOption).Count() > 0);
			UpdateCriteria = new ReactiveCommand(canUpdate);
			RegisterDisposable(UpdateCriteria);

			// Register command execution
			observation = UpdateCriteria.RegisterAsyncFunction(_ => {
					// Runs on the task pool. An empty selection is an error unless every filter is
					// single-choice or news, or the device is a pad. The exception reaches
					// ThrownExceptions below instead of setting Criteria.
					var selectedFilters = Filters.Where(f => f.IsAnOption && f.IsChosen && !f.IsSelectAllOption).ToList();

					if (selectedFilters.Count == 0 && !AllFilterAreSimpleChoice && !MobileDevice.IsPad)
					{
						throw new Exception("Please select at least one criterion.".Translate());
					}

					// Options of a group whose select-all row is chosen are dropped, so a fully
					// selected group yields no criterion. For example, filter 7 with its all row,
					// A and B chosen contributes nothing.
					var selectedSelectAllOptions = Filters.Where(f => f.IsSelectAllOption && f.IsChosen).Select(f => f.Model.Id).ToList();
					return selectedFilters.Where(f => !selectedSelectAllOptions.Contains(f.Model.Id)).Select(f => CriterionFromFilterInfo(f)).ToArray();
				},
				RxApp.TaskpoolScheduler).BindTo(this, self => self.Criteria);
			RegisterDisposable(observation);

			// Register exceptions
			observation = UpdateCriteria.ThrownExceptions.CVLogIt(CVLogLevel.Debug).Subscribe(ex => UserError.Throw(ex.Message, ex));
			RegisterDisposable(observation);

			observation = _choiceUpdate.Where(_ => ShouldApplyCriteriaImmediately)
									   .Subscribe(_ => UpdateCriteria.Execute(null));
			RegisterDisposable(observation);
		}

		void SetupStates()
		{
			IDisposable observation = null;

			// Save state

			SaveState = new ReactiveCommand();
			RegisterDisposable(SaveState);

			observation = SaveState.Subscribe(_ => {
				// Clones, so later edits of the live rows do not leak into the snapshot.
				SavedState = Filters.Select(f => f.Clone() as FilterInfoViewModel).ToArray();
				_savedRemovedFilters = _removedFilters.Select(f => f.Clone() as FilterInfoViewModel).ToArray();
			});
			RegisterDisposable(observation);


			// Restore state

			RestoreState = new ReactiveCommand();
			RegisterDisposable(RestoreState);

			observation = RestoreState.Subscribe(_ => {
				if(SavedState != null)
				{
					// Restores clones of the snapshot, leaving SavedState intact for later
					// restores. It then signals so that reset, update and HasUpdates are
					// recomputed.
					var restoredState = SavedState.Select(f => f.Clone() as FilterInfoViewModel).ToArray();
					Filters.Clear();
					Filters.AddRange(restoredState);
					_removedFilters = (_savedRemovedFilters ?? new FilterInfoViewModel[0]).Select(f => f.Clone() as FilterInfoViewModel).ToList();

					_choiceUpdate.OnNext(Unit.Default);
				}
			});
			RegisterDisposable(observation);


			// Has updates

			observation = _choiceUpdate.Select(_ => !SavedState.SequenceEqual(Filters.ToArray()))
				                       .BindTo(this, self => self.HasUpdates);
			RegisterDisposable(observation);
		}

		void SetupRestoration()
		{

		}

		#endregion


		FilterCriterion CriterionFromFilterInfo(FilterInfoViewModel filterInfo)
		{
			// Period rows supply their own dates; other rows get the current time for both dates.
			var filterInfoPeriod = filterInfo as FilterInfoPeriodViewModel;

			return new FilterCriterion()
			{
				FilterId = filterInfo.Model.Id,
				SelectedOption = filterInfo.Option,
				SelectedOptionValue = filterInfo.OptionValue,
				IsMultichoice = filterInfo.Model.Type == FilterType.MultiChoice,
				FilterType = filterInfo.Model.Type,
				BeginDate = filterInfoPeriod != null ? filterInfoPeriod.BeginDate : DateTime.Now,
				EndDate = filterInfoPeriod != null ? filterInfoPeriod.EndDate : DateTime.Now,
			};
		}


		#region Texts
		void SetupTexts()
		{
			CancelButtonText = "cancel".Translate();
			ValidateButtonText = "validate".Translate();
			ResetButtonText = "reset".Translate();
		}
		#endregion

		void SetupRefineButtonIcon()
		{
			// Shows the active-filter image whenever reset is possible, which is whenever the rows
			// differ from the load baseline.
			var disposable = ResetFilters.CanExecuteObservable.Subscribe(canReset => {
				if(canReset)
					RefineButtonIcon = EnDurResources.Images.FilterOnIcon;
				else
					RefineButtonIcon = EnDurResources.Images.FilterIcon;
			});
			RegisterDisposable(disposable);
		}
	}
}
