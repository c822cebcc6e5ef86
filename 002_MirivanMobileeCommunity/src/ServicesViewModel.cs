/*
 * Shows a filtered, styled list of services taken from a ServicesLoadingViewModel and sends the
 * user's choice to the router. The constructor wires everything in a fixed order: dependencies,
 * then the Services list and its feed, then ShowData and the commands (both read Services), then
 * colour and the header and footer images. Each loaded batch is filtered, given per-position
 * colours by the designer, cleared of entries whose title translates to blank, and then replaces
 * the list contents. Subscriptions are passed to RegisterDisposable.
 */
using System;
using System.Collections.Generic;
using i18nNet;
using ActiveRecord.Mobile;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using ReactiveCommand = ReactiveUI.Legacy.ReactiveCommand;
using System.Reactive.Concurrency;
namespace Mirivan.Mobile.eCommunity
{
	public class ServicesViewModel : AnalyticsViewModel
	{
		public string BackgroundImagePath {
			get;
			set;
		}

		/// <summary>
		/// The order matters: SetupDependencies must run first so the later steps can read the
		/// parent and the collaborators. SetupDataSequence must create Services before
		/// SetupShowDataSequence and SetupNavigation read Services.IsEmptyChanged and
		/// Services.WhenAnyValue, or those calls would hit a null list.
		/// </summary>
		public ServicesViewModel (ServicesLoadingViewModel servicesLoadingViewModel, Service servicesParent = null, ServicesFilterer servicesFilterer = null, IECommunityRouter router = null, ServiceDesigner serviceDesigner = null, IDesignViewModel designViewModel = null)
		{
			SetupDependencies (servicesLoadingViewModel, servicesParent, servicesFilterer, router, serviceDesigner, designViewModel);

			SetBackgroundImagePath ();
			SetupDataSequence ();
			SetupShowDataSequence ();
			SetupNavigation ();
			SetupStyleInfo ();
			SetupHeaderAndFooter ();

			// Rows are taller on a tablet: 92 there, 60 elsewhere.
			CellHeight = MobileDevice.IsPad ? 92 : 60;

			// A loading title of Santé gives the analytics title Sommaire "Santé", with the quotes
			// included.
			AnalyticsTitle = String.Format ("Sommaire \"{0}\"", servicesLoadingViewModel.Title);
		}

		/// <summary>
		/// With no parent service, BackgroundImagePath stays null.
		/// </summary>
		void SetBackgroundImagePath ()
		{
			if (_servicesParent != null) {
				BackgroundImagePath = _servicesParent.GetBackgroundImagePath ();
			}
		}

		public int CellHeight {
			get;
			protected set;
		}

		ServicesLoadingViewModel _servicesLoadingViewModel;
		public ServicesLoadingViewModel ServicesLoadingViewModel {
			get {
				return _servicesLoadingViewModel;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _servicesLoadingViewModel, value);
			}
		}

		public ReactiveList<ServiceViewModel> Services {
			get;
			protected set;
		}

		bool _showData;
		public bool ShowData {
			get {
				return _showData;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _showData, value);
			}
		}

		ServiceViewModel _selectedService;
		public ServiceViewModel SelectedService {
			get {
				return _selectedService;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _selectedService, value);
			}
		}

		CVColor _backgroundColor;
		public CVColor BackgroundColor {
			get {
				return _backgroundColor;
			}
			set {
				this.RaiseAndSetIfChanged (ref _backgroundColor, value);
			}
		}

		LocalizedTriggerableImageViewModel _headerImageViewModel;
		public LocalizedTriggerableImageViewModel HeaderImageViewModel {
			get {
				return _headerImageViewModel;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _headerImageViewModel, value);
			}
		}

		LocalizedTriggerableImageViewModel _footerImageViewModel;
		public LocalizedTriggerableImageViewModel FooterImageViewModel {
			get {
				return _footerImageViewModel;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _footerImageViewModel, value);
			}
		}

		public ReactiveCommand SelectServiceCommand {
			get;
			protected set;
		}

		public ReactiveCommand SelectServiceAtIndexCommand {
			get;
			protected set;
		}

		public ReactiveCommand DeselectSelectedServiceCommand {
			get;
			protected set;
		}

		/// <summary>
		/// Services is emptied and then set to null after base disposal, so any code that runs
		/// after Dispose must allow for a null list.
		/// </summary>
		public override void Dispose ()
		{
			base.Dispose ();

			if (Services != null) {
				Services.Clear();
				Services = null;
			}	
		}

		ServicesFilterer _servicesFilterer;
		ServiceDesigner _serviceDesigner;
		IECommunityRouter _router;
		IDesignViewModel _designViewModel;
		Service _servicesParent;
		/// <summary>
		/// Only the loading view model is required. A null filterer or designer falls back to a
		/// default. A null router or design view model is resolved from DI and throws if that also
		/// yields null. Title is set only when a parent is given.
		/// </summary>
		void SetupDependencies(ServicesLoadingViewModel servicesLoadingViewModel, Service servicesParent, ServicesFilterer servicesFilterer, IECommunityRouter router, ServiceDesigner serviceDesigner, IDesignViewModel designViewModel)
		{
			ServicesLoadingViewModel = servicesLoadingViewModel.ThrowIfNull ("servicesLoadingViewModel");
			_servicesParent = servicesParent;
			if (servicesParent != null)
				Title = servicesParent.Title;
			_servicesFilterer = servicesFilterer ?? ServicesFilterer.Default;
			_router = router ?? DI.GetService<IECommunityRouter> ().ThrowIfNull ("router");
			_serviceDesigner = serviceDesigner ?? ServiceDesigner.CreateDefault ();
			_designViewModel = designViewModel ?? DI.GetService<IDesignViewModel> ().ThrowIfNull ("designViewModel");
		}

		void SetupDataSequence()
		{
			Services = new ReactiveList<ServiceViewModel> ();

			// Null batches are dropped before filtering, so they never clear the list.
			var sequence = from services in ServicesLoadingViewModel.LoadedServicesObs
				where services != null
				select _servicesFilterer.Match (services);

			// The index is the position among the filtered services, taken before blank titles are
			// removed. If filtered item 1 has a blank title, the list shows the items styled for
			// indexes 0 and 2.
			var serviceViewModels = sequence.Select (services => services.Select ((service, index) => {
				var designInfo = _serviceDesigner.DesignForService(service, index);

				return new ServiceViewModel(service) {
					TextColor = designInfo.TextColor,
					BackgroundColor = designInfo.BackgroundColor
				};
			}));

			// Each batch replaces the whole list (Clear, then AddRange) rather than merging with
			// it. A service with a null title, or a title that translates to whitespace, is left
			// out.
			RegisterDisposable(serviceViewModels.Subscribe(services => {
				var servicesToAdd = services.Where (service => 
					service.Title != null && 
					!String.IsNullOrWhiteSpace (service.Title.Translate ())
				).ToList ();

				Services.Clear ();
				Services.AddRange (servicesToAdd);
			}));
		}

		void SetupShowDataSequence ()
		{
			var loadedObs = ServicesLoadingViewModel.ShowDataObs;

			var servicesObs = Services.IsEmptyChanged;

			// ShowData is true only when the loading view model asks to show data and the list is
			// not empty. CombineLatest emits nothing until both streams have produced a value.
			RegisterDisposable(loadedObs
				.CombineLatest (servicesObs, (showData, isEmpty) => showData && !isEmpty)
				.BindTo (this, self => self.ShowData));
		}

		void SetupNavigation()
		{
			// Both selection commands are disabled while the list is empty.
			var canExecute = Services.WhenAnyValue (services => services.IsEmpty).Select (empty => !empty);

			SelectServiceCommand = new ReactiveCommand (canExecute);

			RegisterDisposable (SelectServiceCommand);

			// The parameter is cast to ServiceViewModel. The stat is recorded and SelectedService
			// is set before the analytics event and the navigation.
			RegisterDisposable(SelectServiceCommand.Cast<ServiceViewModel> ().Subscribe(serviceVM => {
				StatsBusiness.AddStat(serviceVM.Id);

				SelectedService = serviceVM;
				// For a tel: action the selection is cleared at once, so the row is not left
				// highlighted when the user comes back.
				if (serviceVM.ActionUrl != null && new Uri(serviceVM.ActionUrl).IsTel ()) {
					// If we're going to call, hide the row
					// so it doesn't stay filled on return
					DeselectSelectedServiceCommand.Execute(null);
				}

				DI.GetService<IAnalyticsClient> ().SendEvent (AnalyticsEvents.Events.ServiceSelected (serviceVM.Title));
				_router.NavigateToService (serviceVM);
			}));

			SelectServiceAtIndexCommand = new ReactiveCommand (canExecute);

			RegisterDisposable (SelectServiceAtIndexCommand);

			// An integer parameter goes through WhereIndexIsValidForList against Services before
			// the lookup. It is then forwarded to SelectServiceCommand, so both commands share one
			// selection path.
			RegisterDisposable(SelectServiceAtIndexCommand
				.Cast<int> ()
				.WhereIndexIsValidForList(this, self => self.Services)
				.Select(index => Services[index])
				.Subscribe(vm => {
					SelectServiceCommand.Execute(vm);
				})
			);

			// Deselecting is allowed only while a service is selected.
			var canDeselect = this.WhenAnyValue (self => self.SelectedService).Select (selectedService => selectedService != null);
			DeselectSelectedServiceCommand = new ReactiveCommand (canDeselect);

			RegisterDisposable (DeselectSelectedServiceCommand);
			RegisterDisposable (DeselectSelectedServiceCommand.Subscribe (_ => {
				SelectedService = null;
			}));
		}

		void SetupStyleInfo ()
		{
			// The list background follows each colour the design view model emits.
			RegisterDisposable (_designViewModel.ListBackgroundColorObs.Subscribe (color => {
				BackgroundColor = color;
			}));
		}

		void SetupHeaderAndFooter ()
		{
			// Without a parent, the header and footer view models stay null.
			if (_servicesParent != null) {
				HeaderImageViewModel = new LocalizedTriggerableImageViewModel (_servicesParent.HeaderFileFormat, null, null);
				FooterImageViewModel = new LocalizedTriggerableImageViewModel (_servicesParent.FooterFileFormat, null, null);

				// A tap handler is attached only when a link is present. Otherwise the image has
				// no action.
				if (!String.IsNullOrEmpty(_servicesParent.HeaderLink)) {
					HeaderImageViewModel.SetOnCommandExecuted (() => this.HandleLinkClicked (_servicesParent.HeaderLink));
				}

				if (!String.IsNullOrEmpty(_servicesParent.FooterLink)) {
					FooterImageViewModel.SetOnCommandExecuted (() => this.HandleLinkClicked (_servicesParent.FooterLink));
				}
			}
		}

		/// <summary>
		/// Blank links are ignored, and links the router cannot handle do nothing; a non-blank link
		/// that is not a valid absolute URI is ignored.
		/// </summary>
		void HandleLinkClicked(string link) {
			// This uses the router from DI, not the injected _router.
			if (!string.IsNullOrWhiteSpace(link))
			{
				Uri uri;
				if (!Uri.TryCreate(link, UriKind.Absolute, out uri))
					return;
				var router = DI.GetService<IECommunityRouter>();
				if (router.CanNavigateToUri(uri))
				{
					router.NavigateToUri(uri);
				}
			}
		}
	}
}
