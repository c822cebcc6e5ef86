/*
 * Builds the view model for one category of game actions. It wraps each GameAction in an
 * ActionViewModel, derives a title and a tinted icon, and exposes commands that select an action
 * and navigate to it through the router. The circuit constructor chains into the general one with
 * action setup turned off, because SetupActions reads _circuit and _circuitDesignVM, and those are
 * assigned only after the chained constructor returns. The icon is recomputed whenever any
 * action's Seen flag or one of the design colors changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ReactiveUI;
using ReactiveUI.Legacy;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionCategoryViewModel : BaseViewModel
	{
		CircuitDesignViewModel _circuitDesignVM;
		Circuit _circuit;
		string _category;
		IEnumerable<GameAction> _actions;
		ITourRouter _router;
		CVImage _iconImage;
		ActionViewModel _selectedAction;


		/// <summary>
		/// The circuit colors are swapped: the circuit's background color becomes the category text
		/// color, and its foreground color becomes the category background.
		/// </summary>
		public ActionCategoryViewModel(string category, IEnumerable<GameAction> actions, Circuit circuit, CircuitDesignViewModel circuitDesignVM, ITourRouter router = null):
		this(category, actions, new ActionDesignViewModel {
		ActionCategoryTextColorObs = Observable.Return(circuit.BackgroundColor),
		ActionCategoryBackgroundColorObs = Observable.Return(circuit.ForegroundColor) }, router, false)
		{
			_circuitDesignVM = circuitDesignVM;
			_circuit = circuit;
			SetupActions();
		}

		/// <summary>
		/// Setup order matters. Dependencies come before title and actions because both read
		/// _actions and ActionDesignViewModel. SetupSelection reads Actions only inside its
		/// lambdas, so it can run before a deferred SetupActions.
		/// </summary>
		public ActionCategoryViewModel (string category, IEnumerable<GameAction> actions, ActionDesignViewModel actionDesignVM, ITourRouter router = null, bool shouldSetupActions = true)
		{
			SetupDependencies (category, actions, actionDesignVM, router);
			SetupTitle ();
			if (shouldSetupActions) {
				SetupActions();
			}
			SetupSelection ();
		}

		public CircuitDesignViewModel CircuitDesignVM {
			get {
				return _circuitDesignVM;
			}
		}

		public ActionDesignViewModel ActionDesignViewModel { get; protected set; }

		public ReactiveList<ActionViewModel> Actions { get; protected set; }

		public ReactiveCommand SelectActionCommand { get; protected set; }

		public ReactiveCommand SelectActionAtIndexCommand { get; protected set; }

		public ICommand DeselectSelectedAction { get; private set; }

		public CVImage IconImage {
			get {
				return _iconImage;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _iconImage, value);
			}
		}

		public ActionViewModel SelectedAction {
			get {
				return _selectedAction;
			}
			private set {
				this.RaiseAndSetIfChanged (ref _selectedAction, value);
			}
		}

		void SetupDependencies(string category, IEnumerable<GameAction> actions, ActionDesignViewModel actionDesignVM, ITourRouter router)
		{
			_category = Assert.ThrowIfNull(category, "category");
			_actions = Assert.ThrowIfNull(actions, "actions");
			// When no router is passed in, the ITourRouter registered with DI is used instead.
			_router = router ?? Assert.ThrowIfNull(DI.GetService<ITourRouter>(), "router");
			ActionDesignViewModel = actionDesignVM ?? new ActionDesignViewModel();
		}

		void SetupTitle()
		{
			// Count() enumerates the whole sequence. When there is exactly one action, the
			// category takes that action's name as its title.
			if (_actions.Count() == 1) {
				Title = _actions.First().Name;
			}
			else {
				Title = _category;
			}
		}

		void SetupActions()
		{
			// With a circuit, each action view model gets the circuit and its design. Without one,
			// they all share this category's ActionDesignViewModel. Actions for which FromAction
			// returns null are dropped.
			var actionVMs = from action in _actions
				let vm = (_circuit != null) ? ActionViewModel.FromAction(action, _circuit, _circuitDesignVM) : ActionViewModel.FromAction(action, ActionDesignViewModel)
				where vm != null
				select vm;
			Actions = new ReactiveList<ActionViewModel> (actionVMs);

			SetupIcon ();
		}

		void SetupSelection()
		{
			SelectActionCommand = new ReactiveCommand();
			RegisterDisposable(SelectActionCommand);

			// Selecting an action first stores it in SelectedAction and then asks the router to
			// navigate to it.
			RegisterDisposable(SelectActionCommand.Cast<ActionViewModel>().Do(action => SelectedAction = action).Subscribe(SelectAction));

			SelectActionAtIndexCommand = new ReactiveCommand();
			RegisterDisposable(SelectActionAtIndexCommand);
			// Maps an index into Actions and re-executes SelectActionCommand, so selecting by
			// index also sets SelectedAction and navigates. The index must be within the bounds of
			// Actions.
			RegisterDisposable(SelectActionAtIndexCommand.Cast<int>().Select(index => Actions[index]).Subscribe(vm => SelectActionCommand.Execute(vm)));

			var deselectCommand = new ReactiveCommand();
			RegisterDisposable(deselectCommand);
			// Deselecting clears SelectedAction without navigating anywhere.
			RegisterDisposable(deselectCommand.Subscribe(_ => SelectedAction = null));
			DeselectSelectedAction = deselectCommand;
		}

		void SelectAction(ActionViewModel actionVM)
		{
			_router.NavigateToActionWithActionViewModel (actionVM, NavigationContext.Default);
		}

		void SetupIcon()
		{
			// CombineLatest emits nothing until the merged Seen stream and both color streams have
			// each produced a value. After that it emits again on every change.
			var onTintColorObs = Observable
				.Merge (Actions.Select (actionVM => actionVM.WhenAnyValue (vm => vm.Seen)))
				.CombineLatest (ActionDesignViewModel.ActionCategoryTextColorObs, ActionDesignViewModel.ActionCategoryBackgroundHighlightedColorObs, (seen, textColor, bgColor) => Tuple.Create(seen, textColor, bgColor));

			var subscription = onTintColorObs
				.Subscribe (tuple => {
					CVImage icon = null;
					var actionTintColor = tuple.Item2;
					// When both colors are present, the tint is the text color at full strength if
					// every action is seen, and at 0.3 alpha otherwise. If either color is null,
					// the text color is used unchanged.
					if ((tuple.Item2 != null) && (tuple.Item3 != null)) {
						if (Actions.All(a => a.Seen)) {
							actionTintColor = tuple.Item2;
						}
						else {
							actionTintColor = tuple.Item2.ColorWithAlpha(0.3f);
						}
					}

					// A category with a single action reuses that action's icon. Any other count
					// shows the shared check icon.
					if (Actions.Count == 1) {
						icon = Actions.First().Icon;
					}
					else {
						icon = EnDurResources.Images.CheckIcon;
					}
					IconImage = icon.CreateTintedImageWithColor(actionTintColor);
				});
			RegisterDisposable (subscription);
		}
	}
}
