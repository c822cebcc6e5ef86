/*
 * Builds the app's home and menu view models around one ServicesLoadingViewModel, so both screens
 * read the same services load instead of each starting its own. The constructor resolves the
 * design view model through DI when none is given. It then hands that, with the router, the client
 * and a separate filterer for each screen, to both children.
 */
using ReactiveUI;
using System.Reactive.Linq;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Generic app view model. Can be used for dependency injection for example.
	/// </summary>
	public class GenericAppViewModel : BaseViewModel
	{
		/// <summary>
		/// Created once per instance and passed to both HomeViewModel and MenuViewModel.
		/// </summary>
		ServicesLoadingViewModel _servicesLoadingViewModel;

		HomeViewModel _homeViewModel;
		/// <summary>
		/// Get the Home view model
		/// </summary>
		/// <value>The home view model.</value>
		public HomeViewModel HomeViewModel {
			get {
				return _homeViewModel; 
			}
			// Raises change notifications so bound views pick up a replaced home view model.
			protected set {
				this.RaiseAndSetIfChanged(ref _homeViewModel, value);
			}
		}		

		MenuViewModel _menuViewModel;		
		/// <summary>
		/// Get the Menu view model.
		/// </summary>
		/// <value>The menu view model.</value>
		public MenuViewModel MenuViewModel {
			get {
				return _menuViewModel; 
			}
			protected set {
				this.RaiseAndSetIfChanged(ref _menuViewModel, value);
			}
		}

		public GenericAppViewModel (
			ServiceDesigner serviceDesigner = null,
			IDesignViewModel designViewModel = null,
			IECommunityClient client = null,
			IECommunityRouter router = null,
			ServicesFilterer homeFilterer = null,
			ServicesFilterer menuFilterer = null)
		{		
			// Only the design view model is resolved here; a null client, router, designer or
			// filterer is passed on unchanged.
			designViewModel = designViewModel ?? DI.GetService <IDesignViewModel> ();

			// Must run before the two Create calls, which read _servicesLoadingViewModel.
			SetupServicesLoadingViewModel (client);
			CreateHomeViewModel (designViewModel, router, client, serviceDesigner, homeFilterer);
			CreateMenuViewModel (designViewModel, router, client, menuFilterer);
		}

		void SetupServicesLoadingViewModel (IECommunityClient client)
		{
			_servicesLoadingViewModel = new ServicesLoadingViewModel (client);
		}

		void CreateHomeViewModel (IDesignViewModel designViewModel, 
		                          IECommunityRouter router, 
		                          IECommunityClient client, 
		                          ServiceDesigner serviceDesigner, 
		                          ServicesFilterer homeFilterer)
		{
			this.HomeViewModel = new HomeViewModel (_servicesLoadingViewModel, serviceDesigner, designViewModel, router, client, homeFilterer);
		}
		void CreateMenuViewModel (IDesignViewModel designViewModel, IECommunityRouter router, IECommunityClient client, ServicesFilterer menuFilterer)
		{
			this.MenuViewModel = new MenuViewModel (_servicesLoadingViewModel, designViewModel, router, client, menuFilterer);
		}
	}
}
