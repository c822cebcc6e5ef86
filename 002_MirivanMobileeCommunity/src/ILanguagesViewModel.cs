/*
 * Language selection contract: the current language with its observable, a ReactiveList of
 * choices, a refresh, a restore from preferences, and commands selecting by index or by value.
 */
using System;
using System.Windows.Input;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
	public interface ILanguagesViewModel
	{
		LanguageViewModel CurrentLanguage { get; }

		IObservable<LanguageViewModel> CurrentLanguageObs { get; }

		ReactiveList<LanguageViewModel> Languages { get; }

		void UpdateLanguages ();

		void RestoreFromPreferences ();

		ICommand SelectLanguageAtIndexCommand { get; }

		ICommand SelectLanguageCommand { get; }
	}
}
