using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// Encapsulates an Action.
    /// </summary>
	public abstract class ActionViewModel : AnalyticsViewModel
	{
		private string _description;
		private bool _seen;
        private CVImage _icon;
		
		protected ITourRouter _router;
		protected ActionDesignViewModel _actionDesignVM;
		
		
		
		#region Constructors
		/// <summary>
		/// Order matters: SetupIcon observes Seen, so Seen must already be set, and all setups need
		/// the dependencies.
		/// </summary>
		protected ActionViewModel(GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router = null)
		{
			SetupDependencies(action, actionDesignVM, router);
			
			SetupTitle();
			SetupSeen();
			SetupIcon();
		}
		#endregion
		
		
        
		#region "Public properties"
        /// <summary>
        /// The action this view model controls.
        /// </summary>
        /// <value>The action.</value>
		public GameAction Action {get; set;}
		
        /// <summary>
        /// Returns the action this viewmodel controls
        /// </summary>
        /// <returns>The action.</returns>
		public GameAction GetAction()
		{
			return Action;
		}
		
        /// <summary>
        /// The circuit design view model.
        /// </summary>
        /// <value>The circuit design VM.</value>
		public CircuitDesignViewModel CircuitDesignVM { get; set; } = null;
		
        /// <summary>
        /// Description of the action.
        /// </summary>
        /// <value>The description.</value>
		public string Description
		{
			get { return _description; }
			protected set { this.RaiseAndSetIfChanged(ref _description, value); }
		}
		
        /// <summary>
        /// Icon illustrating the action.
        /// </summary>
        /// <value>The icon.</value>
        public CVImage Icon
        {
            get { return _icon; }
            private set { this.RaiseAndSetIfChanged(ref _icon, value); }
        }

        /// <summary>
        /// Text color of the action title.
        /// </summary>
        /// <value>The color of the title text.</value>
		public CVColor TitleTextColor
		{
			get { return CVColor.BlackColor; }
		}
		
        /// <summary>
        /// Background color of the action title.
        /// </summary>
        /// <value>The color of the title background.</value>
		public CVColor TitleBackgroundColor
		{
			// Blocks on the observable's first value; for designs built by FromAction it is an
			// immediate Observable.Return.
			get { return _actionDesignVM.ActionCategoryBackgroundColorObs.First(); }
		}
		
        /// <summary>
        /// Is the action featured?
        /// </summary>
        /// <value><c>true</c> if featured; otherwise, <c>false</c>.</value>
		public bool Featured
		{
			get { return Action.Featured; }
		}
		
        /// <summary>
        /// Has the action been seen?
        /// </summary>
        /// <value><c>true</c> if seen; otherwise, <c>false</c>.</value>
		public bool Seen
		{
			get { return _seen; }
			// Every assignment writes through to the stored action and saves it, even when the
			// value is unchanged.
			set 
			{ 
				Action.Seen = value;
				Action.Save();
				this.RaiseAndSetIfChanged(ref _seen, value);
			}
		}
		#endregion
    
        
        
		#region "Static methods"
        /// <summary>
        /// Factory for ActionViewModel.
        /// </summary>
        /// <returns>The action view model.</returns>
        /// <param name="action">Action.</param>
        /// <param name="circuit">Circuit the action belongs to.</param>
        /// <param name="circuitDesignVM">Circuit design.</param>
		public static ActionViewModel FromAction (GameAction action, Circuit circuit, CircuitDesignViewModel circuitDesignVM)
		{
			var actionDesignVM = new ActionDesignViewModel
			{
				ActionCategoryBackgroundColorObs = Observable.Return(circuit.BackgroundColor2),
				ActionCategoryTextColorObs = Observable.Return(circuit.BackgroundColor)
			};
			
			var actionVM = FromAction(action, actionDesignVM);
			
			if (actionVM != null)
			{
				actionVM.CircuitDesignVM = circuitDesignVM;
			}
			
			return actionVM;
		}

        /// <summary>
        /// Factory for ActionViewModel.
        /// </summary>
        /// <returns>The action view model.</returns>
        /// <param name="action">Action.</param>
        /// <param name="actionDesignVM">Action design view model.</param>
		public static ActionViewModel FromAction (GameAction action, ActionDesignViewModel actionDesignVM)
		{
			ActionViewModel result = null;
			
			switch (action.ActionType)
			{
				case GameActionType.Quiz:
					result = new ActionQuizViewModel(action, actionDesignVM);
					break;
				case GameActionType.ChronoGame:
					result = new ActionChronoGameViewModel(action, actionDesignVM);
					break;
				case GameActionType.Picture:
					result = new ActionPictureViewModel(action, actionDesignVM);
					break;
				case GameActionType.Video:
					result = new ActionVideoViewModel(action, actionDesignVM);
					break;
				case GameActionType.SimpleQuestion:
					result = new ActionSimpleQuestionViewModel(action, actionDesignVM);
					break;
				case GameActionType.TagQuestion:
					result = new ActionTagViewModel(action, actionDesignVM);
					break;
				case GameActionType.GeolocationQuestion:
					result = new ActionGeolocationViewModel(action, actionDesignVM);
					break;
				case GameActionType.Sound:
					result = new ActionSoundViewModel(action, actionDesignVM);
					break;
				case GameActionType.Gallery:
					result = new ActionGalleryViewModel(action, actionDesignVM);
					break;
				case GameActionType.Event:
					result = new ActionEventViewModel(action, actionDesignVM);
					break;
				case GameActionType.HtmlPackage:
					result = new ActionHtmlPackageViewModel(action, actionDesignVM);
					break;
			}
			
			return result;
		}
		#endregion
		
		
		
		#region "Setup dependencies"
		private void SetupDependencies(GameAction action, ActionDesignViewModel actionDesignVM, ITourRouter router)
		{
			Action = action.ThrowIfNull("action");
			// Without an explicit router one is resolved from DI, and construction throws if none
			// is registered.
			_router = router ?? DI.GetService<ITourRouter>().ThrowIfNull("router");
			// A missing design falls back to an empty one, so later code must tolerate its null
			// observables.
			_actionDesignVM = actionDesignVM ?? new ActionDesignViewModel();
		}
		#endregion
		
		
		
		#region "Setup"
		private void SetupTitle()
		{
			Title = Action.Name;
			
			// A null description leaves Description unset rather than wrapping an empty page.
			if (Action.Description != null)
			{
				Description = HtmlHelper.WrapHtmlForMobile(Action.Description);
			}
		}
		
		private void SetupIcon()
		{
			// Without a text color observable Icon is never set and stays null.
			if (_actionDesignVM.ActionCategoryTextColorObs != null)
			{
				RegisterDisposable(Observable.CombineLatest(this.WhenAnyValue(self => self.Seen), _actionDesignVM.ActionCategoryTextColorObs, (seen, color) =>
				{
					// Unseen actions are drawn at 30% opacity; seen ones use the full category
					// color.
					color = seen ? color : color.ColorWithAlpha(0.3f);
					return EnDurResources.Images.ActionIconWithActionType(Action.ActionType).CreateTintedImageWithColor(color);
				}).BindTo(this, self => self.Icon));
			}
		}
		
		private void SetupSeen()
		{
			Seen = Action.Seen;
		}
		#endregion
	}
}
