using System;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// This class provides the colors used to show <see cref="Service"/> instances in their containers 
	/// (e.g. <see cref="Category"/> or <see cref="Menu"/>). 
	/// </summary>
	public class ServiceDesigner
	{
		/// <summary>
		/// The properties start as null. A designer built with this constructor returns null from
		/// DesignForService until both are assigned.
		/// </summary>
		public ServiceDesigner ()
		{
		}
		#region Design info
			/// <summary>
			/// Gets or sets the design info for even <see cref="Service"/> instances.
			/// </summary>
			/// <value>The even design info.</value>
			public ServiceDesignInfo EvenDesignInfo {get; set;}
			/// <summary>
			/// Gets or sets the design info for odd <see cref="Service"/> instances.
			/// </summary>
			/// <value>The odd design info.</value>
			public ServiceDesignInfo OddDesignInfo {get; set;}
		#endregion

		#region API
			/// <summary>
			/// Retrieve the <see cref="ServiceDesignInfo"/> based on the <paramref name="service"/> index.
			/// </summary>
			/// <returns>The design info for service.</returns>
			/// <param name="service">Service.</param>
			/// <param name="index">Index.</param>
			public ServiceDesignInfo DesignForService(Service service, int index)
			{
				// since at the moment we don't have predefined color for every single Service instance, we use 
				// index parameter to provide a custom designInfo for even and odd index
				return index.IsEven() ? EvenDesignInfo : OddDesignInfo;
			}
		#endregion

		#region Factory


			/// <summary>
			/// Creates <see cref="ServiceDesigner"/> instance suitable to be used by <see cref="Cell"/>s inside <see cref="Menu"/> instances.
			/// </summary>
			/// <returns>The service designer.</returns>
			/// <param name="designViewModel">Design view model.</param>
			public static ServiceDesigner CreateForMenu(IDesignViewModel designViewModel = null)
			{
				// When no view model is passed, the one registered with the DI container is used.
				// Its Menu* colours are read once, here, so later changes to the view model do not
				// reach this designer.
				designViewModel = designViewModel ?? DI.GetService<IDesignViewModel>();

				// Each factory call creates new ServiceDesignInfo objects, so designers from
				// separate calls never share colour instances.
				return new ServiceDesigner()
				{
					EvenDesignInfo = 
						new ServiceDesignInfo()
							{TextColor = designViewModel.MenuEvenCellTextColor, BackgroundColor = designViewModel.MenuEvenCellBackgroundColor},
					OddDesignInfo = 
						new ServiceDesignInfo()
							{TextColor = designViewModel.MenuOddCellTextColor, BackgroundColor = designViewModel.MenuOddCellBackgroundColor}
				};
			}

			/// <summary>
			/// Creates default <see cref="ServiceDesigner"/> that uses List* colors.
			/// </summary>
			/// <returns>The default.</returns>
			/// <param name="designViewModel">Design view model.</param>
			public static ServiceDesigner CreateDefault(IDesignViewModel designViewModel = null)
			{
				// Same fallback as CreateForMenu, but it reads the List* colours. CreateEvenOnly
				// and CreateOddOnly build on this method, so they also use the List* scheme.
				designViewModel = designViewModel ?? DI.GetService<IDesignViewModel>();

				return new ServiceDesigner()
				{
					EvenDesignInfo = 
						new ServiceDesignInfo()
							{TextColor = designViewModel.ListEvenCellTextColor, BackgroundColor = designViewModel.ListEvenCellBackgroundColor},
					OddDesignInfo = 
						new ServiceDesignInfo()
							{TextColor = designViewModel.ListOddCellTextColor, BackgroundColor = designViewModel.ListOddCellBackgroundColor}
				};
			}
			/// <summary>
			/// Creates an instance of <see cref="ServiceDesigner"/> having odd <see cref="ServiceDesignInfo"/> 
			/// using even <see cref="ServiceDesignInfo"/> instance..
			/// </summary>
			/// <param name="designViewModel">Design view model.</param>
			public static ServiceDesigner CreateEvenOnly(IDesignViewModel designViewModel = null)
			{	var result = CreateDefault(designViewModel);
				// Both properties now refer to the same ServiceDesignInfo instance, so later
				// changing a colour on one also changes it for the other.
				result.OddDesignInfo = result.EvenDesignInfo;
				return result;
			}
			/// <summary>
			/// Creates an instance of <see cref="ServiceDesigner"/> having even <see cref="ServiceDesignInfo"/> 
			/// using odd <see cref="ServiceDesignInfo"/> instance..
			/// </summary>
			/// <param name="designViewModel">Design view model.</param>
			public static ServiceDesigner CreateOddOnly(IDesignViewModel designViewModel = null)
			{	var result = CreateDefault(designViewModel);
				// As in CreateEvenOnly, even and odd now share one ServiceDesignInfo instance, so
				// editing either one affects both.
				result.EvenDesignInfo = result.OddDesignInfo;
				return result;
			}

		#endregion
	}
}
