/*
 * Runs the settings screen. OnCreate inflates the preference XML and creates a view model when
 * none was assigned. It then wires each preference two ways: Bind pushes view model values into
 * titles, summaries and entries, and PreferenceChange or PreferenceClick handlers run the view
 * model's commands. Every subscription, and a view model created here, is collected in one
 * CompositeDisposable that OnDestroy disposes.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using Android.OS;
using Android.Preferences;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// The settings screen's content, from Resources/xml/preferences.xml, bound to a
	/// PreferencesViewModel: language, refresh delay, cache, preload, tutorial and version. With
	/// killOnChange, a new language sends the app back to its starter screen.
	/// </summary>
	public class PreferencesFragment : PreferenceFragment, IViewFor<PreferencesViewModel>
	{
		const string ArgKillOnChange = "kill";
		/// <summary>
		/// Holds every Bind subscription, and also the view model when OnCreate created it.
		/// </summary>
		CompositeDisposable _subscriptions;

		public static PreferencesFragment NewInstance (bool killOnChange)
		{
			var bundle = new Bundle ();
			bundle.PutBoolean (ArgKillOnChange, killOnChange);
			return new PreferencesFragment { Arguments = bundle };
		}

		public PreferencesViewModel ViewModel { get; set; }

		object IViewFor.ViewModel {
			get { return ViewModel; }
			set { ViewModel = (PreferencesViewModel)value; }
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			AddPreferencesFromResource (Resource.Xml.preferences);
			_subscriptions = new CompositeDisposable ();
			if (ViewModel == null) {
				ViewModel = new PreferencesViewModel ();
				// A view model created here is owned by the fragment and is disposed with the
				// bindings; one assigned from outside is left to its owner.
				_subscriptions.Add (ViewModel);
			}

			var languages = ViewModel.LanguagesVM;
			var language = (ListPreference)FindPreference ("language");
			Bind (ViewModel.LanguagesTitleObs, title => FindPreference ("category_language").Title = language.Title = title);
			Bind (languages.CurrentLanguageObs, current => {
				language.SetEntries (languages.Languages.Select (l => l.Name).ToArray ());
				// Entry values are list positions as strings, "0", "1", "2" for three languages.
				// The change handler below parses the chosen one back into an index.
				language.SetEntryValues (languages.Languages.Select ((l, index) => index.ToString ()).ToArray ());
				// IndexOf gives -1 when current is null or not in the list, so the value becomes
				// "-1" and matches no entry.
				language.Value = languages.Languages.IndexOf (current).ToString ();
				language.Summary = current == null ? null : current.Name;
			});
			language.PreferenceChange += (sender, e) => {
				languages.SelectLanguageAtIndexCommand.Execute (int.Parse (e.NewValue.ToString ()));
				// The flag comes from NewInstance. When it is set, the app returns to its splash
				// screen after the new language is selected.
				if (Arguments.GetBoolean (ArgKillOnChange)) {
					CVAndroidApp.NavigateToSplashscreen (Activity);
				}
			};

			var cache = ViewModel.CacheVM;
			var refreshDelay = (ListPreference)FindPreference ("refresh_delay");
			// Entry values are set only once, as index strings. The entries' descriptions are
			// reset each time FormattedCacheStrategy changes.
			refreshDelay.SetEntryValues (cache.CacheStrategies.Select ((c, index) => index.ToString ()).ToArray ());
			Bind (ViewModel.DataTitleObs, title => FindPreference ("category_data").Title = title);
			Bind (ViewModel.RefreshDelayTitleObs, title => refreshDelay.Title = title);
			Bind (cache.WhenAnyValue (vm => vm.FormattedCacheStrategy), text => {
				refreshDelay.SetEntries (cache.CacheStrategies.Select (c => c.LocalizedDescription).ToArray ());
				refreshDelay.Value = cache.CacheStrategies.IndexOf (cache.SelectedCacheStrategy).ToString ();
				refreshDelay.Summary = text;
			});
			// The parsed index selects from CacheStrategies in the same order that was used to
			// build the entry values.
			refreshDelay.PreferenceChange += (sender, e) => cache.SelectCacheStrategy.Execute (cache.CacheStrategies [int.Parse (e.NewValue.ToString ())]);
			var emptyCache = FindPreference ("empty_cache");
			Bind (cache.WhenAnyValue (vm => vm.EmptyCacheButtonTitle), title => emptyCache.Title = title);
			// Only Item1 of the size tuple is shown. A null size clears the summary.
			Bind (cache.WhenAnyValue (vm => vm.FormattedCacheSize), size => emptyCache.Summary = size == null ? null : size.Item1);
			emptyCache.PreferenceClick += (sender, e) => cache.EmptyCache.Execute (null);

			var preload = FindPreference ("preload");
			Bind (ViewModel.WhenAnyValue (vm => vm.PreloadSectionTitle), title => FindPreference ("category_preload").Title = title);
			Bind (ViewModel.PreloadVM.WhenAnyValue (vm => vm.LoadingButtonText), text => preload.Title = text);
			// While the status text is null, the fixed PreloadDescriptionText is shown instead.
			Bind (ViewModel.PreloadVM.StatusTextObs, text => preload.Summary = text ?? ViewModel.PreloadDescriptionText);
			preload.PreferenceClick += (sender, e) => ViewModel.PreloadVM.LoadDataToggleCommand.Execute (null);

			var tutorial = FindPreference ("tutorial");
			// Without a tutorial button, the preference is removed from category_app rather than
			// left unbound.
			if (ViewModel.ShowTutorialButton) {
				Bind (ViewModel.WhenAnyValue (vm => vm.TutorialTitle), title => tutorial.Title = title);
				tutorial.PreferenceClick += (sender, e) => ViewModel.TutorialCommand.Execute (null);
			} else {
				((PreferenceGroup)FindPreference ("category_app")).RemovePreference (tutorial);
			}
			FindPreference ("version").Title = ViewModel.AppVersion;
		}

		void Bind<T> (IObservable<T> values, Action<T> apply)
		{
			// Each value is applied through the shared UI dispatcher. The subscription joins
			// _subscriptions so that it ends in OnDestroy.
			_subscriptions.Add (values.Subscribe (value => CVUIThreadDispatcher.SharedDispatcher.Invoke (() => apply (value))));
		}

		public override void OnDestroy ()
		{
			// Ends all bindings, and disposes an owned view model, before the base teardown.
			_subscriptions.Dispose ();
			base.OnDestroy ();
		}
	}
}
