/*
 * Builds the side menu's state: it resolves a filterer and the design view model, creates a
 * ServicesViewModel with a menu-specific ServiceDesigner, and binds the menu header image.
 * SetupDesignViewModel runs before SetupServicesViewModel and SetupStyleInfo because both of them
 * read _designViewModel.
 */
using System;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.eCommunity
{
	public class MenuViewModel : BaseViewModel 
	{
		private ServicesFilterer _filterer;
		private IDesignViewModel _designViewModel;
		private ServicesViewModel _servicesViewModel;
		private LocalizedTriggerableImageViewModel _headerImageViewModel;

		public string BackgroundImagePath { get; set; }

		public MenuViewModel(ServicesLoadingViewModel servicesLoadingViewModel,
			IDesignViewModel designViewModel = null,
			IECommunityRouter router = null,
			IECommunityClient client = null,
			ServicesFilterer filterer = null) 
		{
			// An explicit filterer takes precedence; otherwise
			// ServicesFilterer.ServicesForMenuFilterer picks the menu's services.
			if (filterer != null) {
				_filterer = filterer;
			} else {
				_filterer = ServicesFilterer.ServicesForMenuFilterer;
			}
			// Init background image
			string imagePath = CVAppResourcesUtil.PathFromFileName("home_left_menu_background.png");
			BackgroundImagePath = CVAppResourcesUtil.CheckPathExists(imagePath, "");

			SetupDesignViewModel (designViewModel);
			SetupServicesViewModel (servicesLoadingViewModel, router);
			SetupStyleInfo ();
		}

		/// <summary>
		/// Uses the argument first, then DI, and throws ArgumentNullException if neither supplies a
		/// design view model.
		/// </summary>
		private void SetupDesignViewModel(IDesignViewModel designViewModel) 
		{
			if (designViewModel != null) 
			{
				_designViewModel = designViewModel;
			} 
			else 
			{
				_designViewModel = DI.GetService<IDesignViewModel> ();
				if (_designViewModel == null) 
				{
					throw new ArgumentNullException ("designViewModel");
				}
			}
		}

		public ServicesViewModel ServicesViewModel
		{
			get { return _servicesViewModel; }
			protected set { this.RaiseAndSetIfChanged (ref _servicesViewModel, value); }
		}

		private void SetupServicesViewModel(ServicesLoadingViewModel servicesLoadingViewModel, IECommunityRouter router)
		{
			// Unlike on the home screen, the designer is not a parameter: it is always created
			// from the resolved design view model.
			var servicesDesigner = ServiceDesigner.CreateForMenu(_designViewModel);
			this.ServicesViewModel = new ServicesViewModel (servicesLoadingViewModel, null, _filterer, router, servicesDesigner, null);
		}

		public LocalizedTriggerableImageViewModel HeaderImageViewModel
		{
			get { return _headerImageViewModel; }
			protected set { this.RaiseAndSetIfChanged (ref _headerImageViewModel, value); }
		}

		private void SetupStyleInfo() {
			// The header image follows MenuHeaderImageViewModelObs; no visibility property is
			// derived from it here.
			RegisterDisposable(_designViewModel.MenuHeaderImageViewModelObs.BindTo(this, self => self.HeaderImageViewModel));
		}
	}
}
