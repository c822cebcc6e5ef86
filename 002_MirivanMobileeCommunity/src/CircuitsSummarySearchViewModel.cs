/*
 * Filters a fixed set of circuit view models by the text typed into SearchQuery and shows the
 * matches as one search segment. Each query change is lowercased, stripped of diacritics and
 * trimmed. It is then matched against every circuit through MatchSearchQuery on the main-thread
 * scheduler, and the matches become search cells pushed into a CircuitsSummarySegmentViewModel. A
 * second subscription on the same property drives ShowResultsList, which is true only while the
 * query holds non-whitespace text.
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
    public class CircuitsSummarySearchViewModel : DisposableViewModel
    {
        private string _searchQuery;
        private bool _showResultsList;

        public CircuitsSummarySearchViewModel(IEnumerable<CircuitViewModel> circuitViewModels, Action<CircuitsSummaryCellViewModel> cellSelection)
        {
            // The factory is not run here; the segment constructor calls it once and subscribes,
            // and WhenAnyValue first emits the current query (initially null), so an initial
            // result list is produced before any typing.
            Func<IObservable<IReadOnlyList<CircuitsSummaryCellViewModel>>> cellsCreationFunc = () =>
            {
                return this.WhenAnyValue(self => self.SearchQuery)
                    .Select(SanitizeQuery)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Select(query => SearchCircuits(circuitViewModels, query))
                    .Select(circuits => circuits.Select(CircuitsSummaryCellViewModel.CreateCellForSearch)
                    .ToList());
            };

            SearchResult = new CircuitsSummarySegmentViewModel("search".Translate(), cellSelection, cellsCreationFunc);

            SearchBarPlaceholder = "search".Translate();
            NoSearchResultsText = "no_items_description".Translate();

            // Registered with this view model so the binding ends when it is disposed; a query of
            // only spaces keeps the results list hidden.
            RegisterDisposable(this.WhenAnyValue(self => self.SearchQuery)
                               .Select(query => !String.IsNullOrEmpty(query) && !String.IsNullOrEmpty(query.Trim()))
                               .BindTo(this, self => self.ShowResultsList));
        }

        public CircuitsSummarySegmentViewModel SearchResult { get; private set; }
        public string SearchBarPlaceholder { get; private set; }
        public string NoSearchResultsText { get; private set; }

        public string SearchQuery
        {
            get { return _searchQuery; }
            set { this.RaiseAndSetIfChanged(ref _searchQuery, value); }
        }

        public bool ShowResultsList
        {
            get { return _showResultsList; }
            private set { this.RaiseAndSetIfChanged(ref _showResultsList, value); }
        }

        private string SanitizeQuery(string query)
        {
            // Null or whitespace-only input becomes "", so MatchSearchQuery never receives null
            // and gets the same string for every blank query.
            return !String.IsNullOrWhiteSpace(query) ? query.ToLower().RemoveDiacritics().Trim() : "";
        }

        private IEnumerable<CircuitViewModel> SearchCircuits(IEnumerable<CircuitViewModel> circuits, string searchQuery)
        {
            // The filter is lazy and is enumerated by the caller's Select and ToList, so every
            // query change rescans the whole circuit collection.
            return circuits.Where(c => c.MatchSearchQuery(searchQuery));
        }
    }
}
