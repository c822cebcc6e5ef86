/*
 * Backs a cache settings screen: the cache size sentence along with where the size sits inside it,
 * the chosen refresh-delay strategy, and a command that wipes resources and cache. The constructor
 * resolves dependencies first, because the strategies and subscriptions use the languages view
 * model. Strategies are built before the texts, so SelectedCacheStrategy is already set if the
 * language stream emits during subscription. Texts are rebuilt on every language emission, and the
 * size sentence also follows size updates pushed by the shared cache. Every command and
 * subscription goes through RegisterDisposable so it is released with this view model.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using i18nNet;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	public class CacheInfoViewModel : BaseViewModel
	{
		#region Constructors

		private IAnalyticsClient _analytics;
		private ILanguagesViewModel _languagesVM;
		private IECommunityRouter _router;

		public CacheInfoViewModel(IAnalyticsClient analytics = null, ILanguagesViewModel languagesVM = null, IECommunityRouter router = null)
		{
			SetupDependencies(analytics, languagesVM, router);
			SetupCacheStrategies();
			SetupCacheInfoTexts();
			SetupEmptyCacheCommandAndTitle();
		}

		#endregion

		#region Cache infos

		private Tuple<string, CVRange> _formattedCacheSize;		// Second object is the range of the size in formatted size text, to be able to bold it extracting it
		public Tuple<string, CVRange> FormattedCacheSize
		{
			get
			{
				return _formattedCacheSize;
			}
			set
			{
				this.RaiseAndSetIfChanged(ref _formattedCacheSize, value);
			}
		}

		private string _formattedCacheStrategy;
		public string FormattedCacheStrategy
		{
			get
			{
				return _formattedCacheStrategy;
			}
			protected set
			{
				this.RaiseAndSetIfChanged(ref _formattedCacheStrategy, value);
			}
		}

		private void SetupCacheInfoTexts()
		{
			RegisterDisposable(
				_languagesVM.CurrentLanguageObs
					.Subscribe(_ => {
						FormattedCacheStrategy = string.Format("refresh_delay_{0}".Translate(), SelectedCacheStrategy.LocalizedDescription);

						// The shared cache's current size plus 10000 is formatted with at most two
						// decimals. This gives the same sentence as the size-driven stream below,
						// but translated into the newly selected language.
						var sizeStr = CVSizeFormatter.StringFromSize(CVCache.SharedCache.CacheDirectorySize + 10000, "0.##");		// "cache_size_{0}"
						var formatStr = string.Format("cache_size_{0}".Translate(), sizeStr);
						// The range is searched in the already translated sentence, so it stays
						// correct wherever the translation puts the placeholder.
						var range = formatStr.RangeOfText(sizeStr);
						FormattedCacheSize = Tuple.Create(formatStr, range);

						Title = "cache".Translate();
					})
			);

			// Re-renders the size sentence on each CacheDirectorySizeObs emission, with the same
			// offset and format as the language handler, so both writers of FormattedCacheSize
			// agree.
			RegisterDisposable(
				CVCache.SharedCache
					.CacheDirectorySizeObs
					.Select(size => CVSizeFormatter.StringFromSize(size + 10000, "0.##"))
					.Select(sizeStr => {
						var formatStr = string.Format("cache_size_{0}".Translate(), sizeStr);
						var range = formatStr.RangeOfText(sizeStr);
						return Tuple.Create(formatStr, range);
					})
					.BindTo(this, self => self.FormattedCacheSize)
			);
		}

		#endregion

		#region Cache configuration

		public ReactiveList<CacheStrategyViewModel> CacheStrategies { get; protected set; }

		private CacheStrategyViewModel _selectedCacheStrategy;
		public CacheStrategyViewModel SelectedCacheStrategy
		{
			get
			{
				return _selectedCacheStrategy;
			}
			protected set
			{
				this.RaiseAndSetIfChanged(ref _selectedCacheStrategy, value);
			}
		}

		public ReactiveUI.Legacy.ReactiveCommand SelectCacheStrategy { get; protected set; }

		private void SetupCacheStrategies()
		{
			CacheStrategies = new ReactiveList<CacheStrategyViewModel>();

			// The delay is in hours
			CacheStrategies.Add(new CacheStrategyViewModel("always", 0, _languagesVM));
			// DelayInHour is matched against the stored preference below and written back as a
			// TimeSpan when a strategy is chosen.
			CacheStrategies.Add(new CacheStrategyViewModel("once_per_day", 12, _languagesVM));

			// Each strategy view model is registered so it is disposed together with this one.
			CacheStrategies.ForEach(RegisterDisposable);
			// First throws InvalidOperationException when the stored delay's Hours matches no
			// strategy, for example a stored 6-hour delay. TimeSpan.Hours ignores whole days, so a
			// stored 24 hours reads as 0 and selects "always".
			SelectedCacheStrategy = CacheStrategies.First(c => c.DelayInHour == CVUserPreferences.Instance.GetRefreshDelay().Hours);

			#region Change command

			SelectCacheStrategy = new ReactiveUI.Legacy.ReactiveCommand();
			RegisterDisposable(SelectCacheStrategy);

			// The command parameter is untyped, so anything that is not a strategy is dropped. A
			// selection updates SelectedCacheStrategy, saves the delay as whole hours, and
			// rewrites the strategy text immediately rather than waiting for a language change.
			RegisterDisposable(
				SelectCacheStrategy
					.Where(x => x is CacheStrategyViewModel)
					.Cast<CacheStrategyViewModel>()
					.Subscribe(cs => {
						SelectedCacheStrategy = cs;
						CVUserPreferences.Instance.SetRefreshDelay(new TimeSpan(hours:cs.DelayInHour, minutes:0, seconds:0));
						FormattedCacheStrategy = string.Format("refresh_delay_{0}".Translate(), cs.LocalizedDescription);
					})
			);

			#endregion
		}

		#endregion

		#region Empty cache

		public ReactiveUI.Legacy.ReactiveCommand EmptyCache { get; protected set; }

		private string _emptyCacheButtonTitle;
		public string EmptyCacheButtonTitle
		{
			get
			{
				return _emptyCacheButtonTitle;
			}
			protected set
			{
				this.RaiseAndSetIfChanged(ref _emptyCacheButtonTitle, value);
			}
		}

		private void SetupEmptyCacheCommandAndTitle()
		{
			EmptyCache = new ReactiveUI.Legacy.ReactiveCommand();
			RegisterDisposable(EmptyCache);

			RegisterDisposable(
				EmptyCache
					.Subscribe(_ => {
						// Deletion runs before the router navigates to resource loading, passing
						// true.
						AppCleaner.DeleteAllResourcesAndCache();
						_router.NavigateToAppResourcesLoading(true);
					})
			);

			// The button title is retranslated on every language emission.
			RegisterDisposable(
				_languagesVM.CurrentLanguageObs
					.Select(_ => "empty_cache".Translate())
					.BindTo(this, self => self.EmptyCacheButtonTitle)
            );
		}

		#endregion

		#region Dependencies

		/// <summary>
		/// The languages view model and router are required: an explicit argument wins, otherwise
		/// DI supplies it, and null from both throws ArgumentNullException. Analytics may remain
		/// null.
		/// </summary>
		private void SetupDependencies(IAnalyticsClient analytics, ILanguagesViewModel languagesVM, IECommunityRouter router)
		{
			_languagesVM = languagesVM ?? DI.GetService<ILanguagesViewModel>();
			if (_languagesVM == null)
				throw new ArgumentNullException("languagesVM");

			_router = router ?? DI.GetService<IECommunityRouter>();
			if (_router == null)
				throw new ArgumentNullException("router");

			_analytics = analytics ?? DI.GetService<IAnalyticsClient>();
		}

		#endregion
	}
}
