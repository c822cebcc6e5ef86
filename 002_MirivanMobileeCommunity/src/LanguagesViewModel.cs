using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;

using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using ReactiveUI.Legacy;
using i18nNet;
using ReactiveCommand = ReactiveUI.Legacy.ReactiveCommand;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// LanguagesViewModel is an implementation of <see cref="ILanguagesViewModel"/>
    /// </summary>
    public class LanguagesViewModel : BaseViewModel, ILanguagesViewModel
    {
        private ReactiveCommand _selectLanguageAtIndexCommand;
        private LanguageViewModel _currentLanguage;
        private ReactiveCommand _selectLanguageCommand;

        /// <summary>
        /// Default constructor and load data
        /// </summary>
        public LanguagesViewModel()
        {
            // fetch last state of prefs from userdefaults and load languages available
            RestoreFromPreferences();

            // The commands must exist before the language list is built, because
            // SetupLanguagesList ends by calling ChangeLanguage, which sets CurrentLanguage and
            // can fire subscribers.
            SetupSelection();

            SetupLanguagesList();
        }

        /// <summary>
        /// Restore from prefs
        /// </summary>
        public void RestoreFromPreferences()
        {
            // restore from my prefs and i18n files
            var lang = CVUserPreferences.Instance.GetPreferredLanguage();
            // A regional code keeps only the part before the first dash, so "fr-CA" becomes "fr",
            // matching the translation file names.
            if (lang.Contains("-")) {
                lang = lang.Split('-').First();
            }
            // set the storage directory for i18n library
            i18nNet.i18n.PreferredLanguage = lang;
            i18nNet.i18n.WorkingDirectory = MobileDirectory.AppResourcesDirectory;

            // Every request sent afterwards carries the stored language, so server content matches
            // the interface text from the start.
            UpdateClientsAcceptLanguage(lang);
        }

        /// <summary>
        /// Either client may be missing from the container; a missing one is skipped rather than
        /// treated as an error.
        /// </summary>
        private void UpdateClientsAcceptLanguage(string lang)
        {
            var client = DI.GetService<IECommunityClient>();
            var tourClient = DI.GetService<ITourClient>();
            if (client != null) {
                client.AcceptLanguage = lang;
            }

            if (tourClient != null) {
                tourClient.AcceptLanguage = lang;
            }
        }

        /// <summary>
        /// Gets the selected language in the list
        /// </summary>
        /// <value>The languages.</value>
        public LanguageViewModel CurrentLanguage {
            get { return _currentLanguage; }
            protected set { this.RaiseAndSetIfChanged (ref _currentLanguage, value); }
        }

        /// <summary>
        /// You can subscribe on this cold <see cref="System.IObservable"/> to get change of current selected language (with <see cref="LanguageViewModel"/> parameter)
        /// </summary>
        /// <value>When current language has changed</value>
        public IObservable<LanguageViewModel> CurrentLanguageObs { get { return this.WhenAnyValue (self => self.CurrentLanguage); } }

        /// <summary>
        /// Gets the list of available languages
        /// </summary>
        /// <value>The languages.</value>
        public ReactiveList<LanguageViewModel> Languages { get; private set; }

        /// <summary>
        /// The list is rebuilt from scratch, so views bound to the previous Languages instance must
        /// rebind after UpdateLanguages.
        /// </summary>
        private void SetupLanguagesList()
        {
            Languages = new ReactiveList<LanguageViewModel> ();

            foreach (var file in Directory.EnumerateFiles(MobileDirectory.AppResourcesDirectory)) {
                var ext = Path.GetExtension(file);
                // Only files with the i18n extension count as languages, and the default file is
                // left out as a fallback rather than a choice.
                if (ext == i18nNet.i18n.EXT) {
                    var name = Path.GetFileNameWithoutExtension(file);
                    if (name == i18nNet.i18n.DEFAULT)
                        continue;
                    Languages.Add(new LanguageViewModel {
                        Code = name,
                        Name = name.Translate()
                    });
                }
            }

            // if there are not languages, set a default
            if (Languages.IsEmpty) {
                // With no translation files at all the list still holds one entry, so
                // CurrentLanguage is never left null at this point.
                Languages.Add(new LanguageViewModel {
                    Code = "fr",
                    Name = "Français"
                });
            }

            // Fill the list with values and default to user's language
            if (Languages.Any(l => l.Code == i18nNet.i18n.PreferredLanguage)) {
                // The stored preference wins when a matching file exists; otherwise the first file
                // found is used, which depends on directory enumeration order.
                CurrentLanguage = Languages.First(l => l.Code == i18nNet.i18n.PreferredLanguage);
            } else if (Languages.Count > 0) {
                CurrentLanguage = Languages.First();
            }

            if (CurrentLanguage != null) {
                // This rewrites the stored preference and the client headers even when nothing
                // changed, so a fallback choice becomes the saved language.
                ChangeLanguage(CurrentLanguage);
            }
        }

        /// <summary>
        /// Gets the select language command.
        /// </summary>
        /// <value>The select language command.</value>
        public ICommand SelectLanguageCommand { get { return _selectLanguageCommand; } }

        /// <summary>
        /// Gets the select language at index command.
        /// </summary>
        /// <value>The select language at index command.</value>
        /// <returns>Returns [Languages observable]</returns>
        public ICommand SelectLanguageAtIndexCommand { get { return _selectLanguageAtIndexCommand; } }

        /// <summary>
        /// Setups the selection.
        /// </summary>
        private void SetupSelection()
        {
            #region Select Language
            _selectLanguageCommand = new ReactiveCommand ();
            RegisterDisposable (_selectLanguageCommand);

            // Picking the language already in use is ignored, which avoids wiping the local tours
            // and items for nothing.
            RegisterDisposable (_selectLanguageCommand.OfType<LanguageViewModel>().Where (selectedLanguage => selectedLanguage != null && selectedLanguage.Code != CurrentLanguage.Code)
                .Subscribe (lang => {
                    var service = DI.GetService<IAnalyticsClient>(); 
                    if (service != null) {
                        service.SendEvent(AnalyticsEvents.Events.LanguageSelected(lang.Code));
                    }

                    // Change preloading!
                    var settings = Settings.FindOrCreateDefaultSettings();
                    // Reset this mark, for all service to re-download items services
                    settings.ServicesImportedAt = DateTime.MinValue;
                    // Saving the cleared import time makes every service import again on the next
                    // sync, now in the new language.
                    settings.Save();

                    // Remove all downloaded items at server for services
                    ActiveRecord.Mobile.ActiveModel<Service>.All().ToList().ForEach((s) => {
                        // Both fields are reset so either check, the server flag or the timestamp,
                        // treats the service as not yet downloaded.
                        s.ItemsDownloadedAtServer = -1; // -1 => not downloaded, 0 => unknow, 1 => already downloaded
                        s.ItemsDownloadedAt = DateTime.MinValue; // this to be sure that we must re-download the service
                        s.Save();
                    });

                    // Remove all circuit and item in db
                    ActiveRecord.Mobile.ActiveModel<Circuit>.DeleteAll();
                    // Tours and items are deleted rather than kept, since their stored text is in
                    // the old language.
                    ActiveRecord.Mobile.ActiveModel<Item>.DeleteAll();
                    // Ok the circuits has to be re-downloaded from API
                    CVUserPreferences.Instance.SetCircuitLastUpdateTime(DateTime.MinValue);

                    // The language is switched only after the local data is cleared, so nothing
                    // reads stale text under the new setting.
                    ChangeLanguage (lang);
                }));
            #endregion

            #region Select Language At Index
            _selectLanguageAtIndexCommand = new ReactiveCommand ();
            RegisterDisposable (_selectLanguageAtIndexCommand);

            // Out of range indexes are dropped, and valid ones go through the same path as a
            // direct pick, including the same-language check.
            RegisterDisposable (_selectLanguageAtIndexCommand.OfType<int>().WhereIndexIsValidForList (this, self => self.Languages)
                .Select (index => Languages [index])
                .Subscribe (l => _selectLanguageCommand.Execute (l)));
            #endregion
        }

        /// <summary>
        /// The order matters: preference, i18n and client headers are updated before
        /// CurrentLanguage, so subscribers to CurrentLanguageObs read translations in the new
        /// language.
        /// </summary>
        private void ChangeLanguage(LanguageViewModel lang)
        {
            CVUserPreferences.Instance.SetPreferredLanguage(lang.Code);
            i18nNet.i18n.PreferredLanguage = lang.Code;
            // update ECommClient and TourClient with new AcceptLanguageHeader
            UpdateClientsAcceptLanguage(lang.Code);

            CurrentLanguage = lang;
        }

        /// <summary>
        /// Cause the view model recompute list of languages
        /// </summary>
        public void UpdateLanguages()
        {
            SetupLanguagesList();
        }
    }

    public class LanguageViewModel
    {
        public string Code { get; set; }
        public string Name { get; set; }

        public override string ToString() {
            return Name;
        }
    }


}
