/*
 * Shows the contents of one encyclopedia folder as a flat list of child rows and routes taps on
 * them. The constructor resolves a router from the argument or from DI. It then fills Children
 * with the subfolders sorted by Order, followed by the folder's actions in their stored order, and
 * wires SelectChildAtIndex. Because subfolders come first, an index below the subfolder count
 * names a subfolder and any other index names an action. Selecting a subfolder marks it seen,
 * refreshes its row, saves it and opens a new view model for it with the same colors and circuit
 * design.
 */
using Mirivan.Mobile.Toolkit;
using static Mirivan.Mobile.eCommunity.EnDurResources;
using i18nNet;
using System;
using System.Reactive.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Newtonsoft.Json;
using System.Reactive;
using ReactiveUI;
using ReactiveUI.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class EncyclopediaFolderViewModel : ReactiveObject 
	{
		ReactiveList<EncyclopediaFolderChildViewModel> _children;
		public ReactiveList<EncyclopediaFolderChildViewModel> Children {
			get { return _children; }
			set { this.RaiseAndSetIfChanged(ref _children, value); }
		}

		CVColor _backgroundColor;
		public CVColor BackgroundColor {
			get { return _backgroundColor; }
			set { this.RaiseAndSetIfChanged(ref _backgroundColor, value); }
		}

		ITourRouter _router;
		public CircuitDesignViewModel CircuitDesignViewModel {
			get;
			set;
		}
		public ReactiveCommand SelectChildAtIndex {
			get;
			set;
		}

		EncyclopediaFolder _folder;
		public EncyclopediaFolderViewModel(EncyclopediaFolder folder, CVColor backgroundColor, CVColor foregroundColor, CircuitDesignViewModel circuitDesignVM, ITourRouter router = null) 
		{
			_folder = folder;
			// An explicit router takes precedence; otherwise one is resolved from DI, and if
			// neither yields one the check below throws.
			_router = router ?? DI.GetService<ITourRouter>();
			this.CircuitDesignViewModel = circuitDesignVM;
			this.BackgroundColor = backgroundColor;

			if(_router == null) {
				throw new ArgumentNullException("router", "CircuitViewModel requires an IGamesRouter to work." +
					"Please provide one in the constructro or inject one with `RxApp.MutableResolver.RegisterConstant(/* your router */, typeof(IGamesRouter))`.");
			}

			this.Children = new ReactiveList<EncyclopediaFolderChildViewModel> ();
			// The OrderBy here must match the one in the selection handler, or a row index would
			// map to the wrong subfolder.
			this.Children.AddRange (_folder.Subfolders.OrderBy (f => f.Order).Select (f => new EncyclopediaFolderChildViewModel (f, this.BackgroundColor)));
			this.Children.AddRange (_folder.Actions.Select (a => new EncyclopediaFolderChildViewModel (a, this.BackgroundColor, foregroundColor)));

			this.SelectChildAtIndex = new ReactiveCommand ();
			// Example with 2 subfolders and 3 actions: index 1 opens the second subfolder by
			// Order, and index 3 is not below 2, so it opens the action in Children[3], the second
			// action.
			this.SelectChildAtIndex.Cast<int> ().Subscribe (index => {
				var item = this.Children.ElementAt (index);
				if(index < _folder.Subfolders.Count) {
					var subfolder = _folder.Subfolders.OrderBy (f => f.Order).ElementAt (index);
					// Seen is set before RefreshIcon runs because RefreshIcon reads this flag to
					// decide whether to fade the icon.
					subfolder.Seen = true;
					item.RefreshIcon();
					subfolder.Save();
					// The child view model is built without a router argument, so it resolves its
					// own from DI.
					_router.NavigateToEncyclopediaFolder(new EncyclopediaFolderViewModel (subfolder, backgroundColor, foregroundColor, this.CircuitDesignViewModel), NavigationContext.Default);
				} else {
					// Uses the ActionViewModel already held by the row, so the state it tracks,
					// such as Seen, is shared with the screen that opens.
					_router.NavigateToActionWithActionViewModel(item.ActionVM, NavigationContext.Default);
				}
			});
		}
	}
}
