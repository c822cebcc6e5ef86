/*
 * Adds to the partial ServiceViewModel a nested Customize class that holds one settable static
 * callback taking a ServiceViewModel.
 */
using System;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using System.Reactive.Linq;

namespace Mirivan.Mobile.eCommunity
{
    #region ServiceViewModel
   
    public partial class ServiceViewModel : DisposableViewModel, IGeolocalizableItem
    {
        #region "Customize"

        public partial class Customize
        {
            #region "CustomizeServiceViewModel"

            /// <summary>
            /// This is static and null until assigned, so one action serves every instance, and a
            /// later assignment replaces the earlier one.
            /// </summary>
            public static Action<ServiceViewModel> CustomizeServiceViewModel;

            #endregion
        }

        #endregion
    }
            
    #endregion
}
