/*
 * Shows one segment of the circuits summary: a title and a reactive list of cells fed by a
 * supplied factory of observable cell lists. The constructor subscribes to that factory once. Each
 * emitted list is kept whole, while Cells shows either all of it or, when section headers are
 * present, only the headers. The static factories build segments ordered by user proximity or by
 * distance, or grouped into sections by theme, locomotion mode or area. Selecting an index either
 * selects a plain cell and calls the caller's callback, or toggles a section header, inserting or
 * removing that section's items in Cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
    public class CircuitsSummarySegmentViewModel : DisposableViewModel
    {
        /// <summary>
        /// Latest full emission, including the items of collapsed sections; OpenSection copies
        /// items back from here.
        /// </summary>
        private IReadOnlyList<CircuitsSummaryCellViewModel> _allCells;
        /// <summary>
        /// Displayed list; opening and closing sections edit it in place instead of replacing it.
        /// </summary>
        private ReactiveList<CircuitsSummaryCellViewModel> _cells;
        private CircuitsSummaryCellViewModel _selectedCell;

        public CircuitsSummarySegmentViewModel(
            string title,
            Action<CircuitsSummaryCellViewModel> cellSelectionFunc,
            Func<IObservable<IReadOnlyList<CircuitsSummaryCellViewModel>>> cellsCreationFunc)
        {
            Title = Assert.ThrowIfNull(title, "title");
            CellsCreationFunc = Assert.ThrowIfNull(cellsCreationFunc, "cellsCreationFunc");

            // Cells stays null until this observable emits; the Observable.Return factories below
            // deliver their list during construction, while the search factory delivers after
            // ObserveOn.
            var cells = CellsCreationFunc();
            // Do runs before Cells is replaced, so _allCells always matches the list the visible
            // cells came from; each new emission builds a fresh collapsed list.
            RegisterDisposable(cells
                .Do(x => _allCells = x)
                .Select(GetDefaultCells)
                .Select(x => new ReactiveList<CircuitsSummaryCellViewModel>(x))
                .Subscribe(x => Cells = x)
            );

            SetupSelection(cellSelectionFunc);

            // Only clears SelectedCell; the caller's selection callback is not invoked.
            var deselectSelectedCell = ReactiveCommand.Create();
            RegisterDisposable(deselectSelectedCell);
            RegisterDisposable(deselectSelectedCell.Subscribe(_ => SelectedCell = null));
            DeselectSelectedCell = deselectSelectedCell;
        }

        public IReadOnlyReactiveList<CircuitsSummaryCellViewModel> Cells
        {
            get { return _cells; }
            // The cast holds because the constructor pipeline only ever assigns ReactiveList
            // instances.
            private set { this.RaiseAndSetIfChanged(ref _cells, (ReactiveList<CircuitsSummaryCellViewModel>)value); }
        }

        public CircuitsSummaryCellViewModel SelectedCell
        {
            get { return _selectedCell; }
            private set { this.RaiseAndSetIfChanged(ref _selectedCell, value); }
        }

        public string Title { get; private set; }
        // Zero based index of the cell in the cells list that should be selected
        public ICommand<uint> SelectCellAtIndex { get; private set; }
        public System.Windows.Input.ICommand DeselectSelectedCell { get; private set; }
        public Func<IObservable<IReadOnlyList<CircuitsSummaryCellViewModel>>> CellsCreationFunc { get; private set; }

        public static CircuitsSummarySegmentViewModel CreateProximitySegment(
            IEnumerable<CircuitViewModel> circuitViewModels,
            Action<CircuitsSummaryCellViewModel> cellSelection)
        {
            Assert.ThrowIfNull(circuitViewModels, "circuitViewModels");

            var proximityViewModel = new ProximityViewModel<CircuitViewModel>(
                Observable.Return(circuitViewModels), null, null);

            Func<IObservable<IReadOnlyList<CircuitsSummaryCellViewModel>>> cellsCreationFunc = () =>
            {
                // Location work is deferred until subscription: subscribing starts locating the
                // user, and disposing the subscription, which the segment constructor registers,
                // stops locating, disposes the proximity view model and ends the change stream.
                return Observable.Create<IReadOnlyList<CircuitsSummaryCellViewModel>>(o =>
                {
                    proximityViewModel.StartLocatingUser.Execute(null);

                    var disposable = proximityViewModel.OrderedItems.Changed
                        .StartWith(new System.Collections.Specialized.NotifyCollectionChangedEventArgs[1]) // First item so that cells are initially generated 
                        .Select(_ => proximityViewModel.OrderedItems.Select(CircuitsSummaryCellViewModel.CreateCell).ToList())
                        .Subscribe(o);

                    return () =>
                    {
                        proximityViewModel.StopLocatingUser.Execute(null);
                        proximityViewModel.Dispose();
                        disposable.Dispose();
                    };
                });
            };
            // Count enumerates the sequence; e.g. 3 circuits use the "single" title key, and 6 use
            // the proximity key.
            var titleKey = circuitViewModels.Count() <= 5
                ? "circuits.summary.segments.single"
                : "circuits.summary.segments.proximity";
            return new CircuitsSummarySegmentViewModel(titleKey.Translate(), cellSelection, cellsCreationFunc);
        }

        public static CircuitsSummarySegmentViewModel CreateDistanceSegment(
            IEnumerable<CircuitViewModel> circuitViewModels,
            Action<CircuitsSummaryCellViewModel> cellSelection)
        {
            Assert.ThrowIfNull(circuitViewModels, "circuitViewModels");

            Func<IObservable<IReadOnlyList<CircuitsSummaryCellViewModel>>> cellsCreationFunc = () =>
                Observable.Return(
                    circuitViewModels
                    .OrderBy(c => c.GetCircuit().Distance)
                    .Select(CircuitsSummaryCellViewModel.CreateCell)
                    .ToList());

            return new CircuitsSummarySegmentViewModel("circuits.summary.segments.distance".Translate(), cellSelection, cellsCreationFunc);
        }

        public static CircuitsSummarySegmentViewModel CreateThemeSegment(
            IEnumerable<CircuitViewModel> circuitViewModels,
            Action<CircuitsSummaryCellViewModel> cellSelection)
        {
            Assert.ThrowIfNull(circuitViewModels, "circuitViewModels");

            Func<IObservable<IReadOnlyList<CircuitsSummaryCellViewModel>>> cellsCreationFunc = () =>
                Observable.Return(
                    GroupViewModelsBy(circuitViewModels, vm => vm.GetCircuit().Theme ?? "circuits.summary.no_theme".Translate()));

            return new CircuitsSummarySegmentViewModel("circuits.summary.segments.theme".Translate(), cellSelection, cellsCreationFunc);
        }

        public static CircuitsSummarySegmentViewModel CreateTypeSegment(
            IEnumerable<CircuitViewModel> circuitViewModels,
            Action<CircuitsSummaryCellViewModel> cellSelection)
        {
            Assert.ThrowIfNull(circuitViewModels, "circuitViewModels");

            Func<IObservable<IReadOnlyList<CircuitsSummaryCellViewModel>>> cellsCreationFunc = () =>
                Observable.Return(
                    GroupViewModelsBy(circuitViewModels, vm => vm.GetCircuit().LocomotionModeAsString != null
                        ? vm.GetCircuit().LocomotionModeAsString
                        : "circuits.summary.no_locomotion_mode".Translate()));

            return new CircuitsSummarySegmentViewModel("circuits.summary.segments.type".Translate(), cellSelection, cellsCreationFunc);
        }

        public static CircuitsSummarySegmentViewModel CreateAreaSegment(
            IEnumerable<CircuitViewModel> circuitViewModels,
            Action<CircuitsSummaryCellViewModel> cellSelection)
        {
            Assert.ThrowIfNull(circuitViewModels, "circuitViewModels");

            Func<IObservable<IReadOnlyList<CircuitsSummaryCellViewModel>>> cellsCreationFunc = () =>
                Observable.Return(
                    GroupViewModelsBy(circuitViewModels, vm => vm.GetCircuit().Area ?? "circuits.summary.no_area".Translate()));

            return new CircuitsSummarySegmentViewModel("circuits.summary.segments.area".Translate(), cellSelection, cellsCreationFunc);
        }

        private static IReadOnlyList<CircuitsSummaryCellViewModel> GroupViewModelsBy(
            IEnumerable<CircuitViewModel> circuitViewModels,
            Func<CircuitViewModel, string> groupBy)
        {
            // GroupBy keeps groups in order of first key appearance and members in input order;
            // each group gives a header then its cells, e.g. themes A, B, A give [A header, cell1,
            // cell3, B header, cell2].
            return circuitViewModels
                .GroupBy(groupBy)
                .SelectMany(grouping =>
                {
                    var result = new List<CircuitsSummaryCellViewModel>();
                    result.Add(CircuitsSummaryCellViewModel.CreateSection(grouping.Key));
                    result.AddRange(grouping.Select(CircuitsSummaryCellViewModel.CreateCell));
                    return result;
                })
                .ToList();
        }

        // When sections exist, only the section headers are shown initially
        private IEnumerable<CircuitsSummaryCellViewModel> GetDefaultCells(IReadOnlyList<CircuitsSummaryCellViewModel> allCells)
        {
            // One header is enough to switch to headers only, so grouped segments start fully
            // collapsed; lists without headers pass through unchanged.
            if(allCells.Any(cell => cell.IsSectionHeader))
            {
                allCells = allCells.Where(cell => cell.IsSectionHeader).ToList();
            }
            return allCells;
        }

        private void SetupSelection(Action<CircuitsSummaryCellViewModel> cellSelectionFunc)
        {
            var selectCellAtIndexSubmit = ReactiveCommand.Create();
            RegisterDisposable(selectCellAtIndexSubmit);
            // The index refers to the visible Cells, not _allCells; non-uint parameters, a null
            // Cells or out-of-range indexes are dropped silently. Both subscriptions below run
            // this chain separately.
            IObservable<CircuitsSummaryCellViewModel> cellSelection = selectCellAtIndexSubmit
                .Where(x => x is uint && Cells != null)
                .Cast<uint>()
                .Where(index => index < Cells.Count)
                .Select(index => Cells[(int)index]);

            // SelectedCell is set before the callback runs, so the callback already sees the new
            // selection.
            RegisterDisposable(cellSelection
                .Where(cell => !cell.IsSectionHeader)
                .Do(cell => SelectedCell = cell)
                .Subscribe(Assert.ThrowIfNull(cellSelectionFunc, "cellSelectionFunc")));

            // Section items are never selected - they always "unselect" itself
            RegisterDisposable(cellSelection
                .Where(cell => cell.IsSectionHeader)
                .Do(_ => SelectedCell = null)
                .Subscribe(section =>
                {
                    // Failures while toggling are logged and swallowed so this subscription keeps
                    // handling later taps.
                    try{
                        if(section.SectionOpened) {
                            CloseSection(section);
                        } else {
                            OpenSection(section);
                        }
                    }catch(Exception ex){
                        CVLog.Debug(ex);
                    }
                }));

            SelectCellAtIndex = selectCellAtIndexSubmit.Decorate<uint>();
        }

        private void CloseSection(CircuitsSummaryCellViewModel section)
        {
            // The items removed are found through whichever header in _cells has SectionOpened
            // set, not through the argument; with at most one open section these are the same.
            _cells.RemoveAll(GetCellsToRemove());
            section.CloseSection();
        }

        private void OpenSection(CircuitsSummaryCellViewModel section)
        {
            // Closing the open section first keeps at most one section expanded and makes the
            // index computed below reflect the shortened list.
            var alreadyOpenedSection = _cells.FirstOrDefault(cell => cell.SectionOpened);
            if (alreadyOpenedSection != null) {
                CloseSection(alreadyOpenedSection);
            }
            // Takes the items after this header in _allCells up to the next header. E.g. _allCells
            // [A, a1, a2, B, b1] and _cells [A, B]: opening B restores [b1], B is at index 1, and
            // the result is [A, B, b1].
            var cellsToRestore = _allCells.SkipWhile(cell => cell != section).Skip(1).TakeWhile(cell => !cell.IsSectionHeader);
            var sectionIndex = _cells.ToList().IndexOf(section);
            _cells.InsertRange(sectionIndex + 1, cellsToRestore);
            section.OpenSection();
        }

        private IReadOnlyList<CircuitsSummaryCellViewModel> GetCellsToRemove() 
        {
            // E.g. _cells [A, a1, a2, B] with A open gives [a1, a2]; with no open section nothing
            // is returned. ToList copies the items before RemoveAll changes _cells.
            return _cells.SkipWhile(cell => !cell.SectionOpened).Skip(1).TakeWhile(cell => !cell.IsSectionHeader).ToList();
        }
    }
}
