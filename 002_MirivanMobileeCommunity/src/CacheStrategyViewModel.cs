using System;
using ReactiveUI;
using i18nNet;
using System.Reactive;
using System.Reactive.Linq;


namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Describes a cache strategy: a localized description together with the number of hours of delay
	/// associated with it.
	/// </summary>
	public class CacheStrategyViewModel : BaseViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Mirivan.Mobile.eCommunity.CacheStrategyViewModel"/> class.
		/// </summary>
		/// <param name="languagesVM">The <see cref="ILanguagesViewModel"/> needed to retrieve language information used to translate
		/// the description in the corrent language. If null, the default implementation is provided by the
		/// DependencyInjector.</param>
		/// <param name="description">The description of this policy</param>
		/// <param name="delayInHour">The value which is the number of hour of delaying associated with this strategy.</param>
		public CacheStrategyViewModel(string description, int delayInHour, ILanguagesViewModel languagesVM = null)
		{	SetupLanguagesViewModel(languagesVM);
			// The description has to be stored before the subscription below. If the observable
			// emits straight away on subscribe, the translation would otherwise read a null
			// description.
			SetupDescriptionAndDelay(description, delayInHour);
			SetupLocalizedDescriptionSequence();
		}

		ILanguagesViewModel _languagesVM;
		string _description;
		string _localizedDescription;

		/// <param name="languagesVM">The language view model to be used.</param>
		void SetupLanguagesViewModel(ILanguagesViewModel languagesVM)
		{	_languagesVM = (languagesVM)??DI.GetService<ILanguagesViewModel>();
			// This is reached only when neither the argument nor the DI container supplies a
			// languages view model. Without one, no localized description could ever be produced.
			if(_languagesVM == null)throw new ArgumentNullException("languagesVM");
		}
		/// <summary>
		/// The value of delaying expressed in hours.
		/// </summary>
		/// <value>The delay in hours.</value>
		public int DelayInHour { get; protected set; }
		/// <summary>
		/// Sets up the description and delay obtained by constructor.
		/// </summary>
		/// <param name="description">Description.</param>
		/// <param name="delayInHour">Delay in hour.</param>
		void SetupDescriptionAndDelay(string description, int delayInHour)
		{
			_description = description;
			DelayInHour = delayInHour;
		}
		/// <summary>
		/// The locallized description to be used in the View Model
		/// </summary>
		/// <value>The localized description.</value>
		public string LocalizedDescription {
			get { return _localizedDescription; }
			// This raises a change notification only when the translated text actually differs, so
			// bound views refresh only on real changes.
			protected set { this.RaiseAndSetIfChanged(ref _localizedDescription, value); }
		}
		/// <summary>
		/// Sets up the sequence that make sure to use a localized description when language is changed.
		/// </summary>
		void SetupLocalizedDescriptionSequence()
		{
			// This runs for every language emitted by CurrentLanguageObs, re-translating the
			// original untranslated text, so translations never build on each other. The
			// subscription is registered for disposal along with this view model.
			RegisterDisposable( _languagesVM.CurrentLanguageObs.Subscribe(_=> LocalizedDescription = _description.Translate()) );
		}

		/// <returns>The string.</returns>
		public override string ToString ()
		{
			// This can return null until the language observable has emitted at least once.
			return LocalizedDescription;
		}
	}
}
