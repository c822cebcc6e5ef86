/*
 * Holds a list of action-category view models and the commands that toggle, hide and select them.
 * SetActionCategories must run before SetShowMoreInfosButtonObs, because the latter reads
 * ActionCategories.Count. MoreInfosButtonTextColorObs must be assigned before SetActionCategories,
 * because the icon binding subscribes to it at once. Selecting a category stores it in
 * SelectedActionCategory. If that category has exactly one action, the code runs the category's
 * own select command for it; otherwise the tour router navigates to the category. Every command
 * and subscription is passed to RegisterDisposable.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Input;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using ReactiveUI.Legacy;
using i18nNet;
using ReactiveCommand = ReactiveUI.Legacy.ReactiveCommand;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionCategoriesViewModel : BaseViewModel
	{
		CVImage _moreInfosButtonIcon;
		bool _showActionCategories;
		bool _showMoreInfosButton;
		ActionCategoryViewModel _selectedActionCategory;

		public ActionCategoriesViewModel() : base()
		{
		}

		public IObservable<CVColor> MoreInfosButtonTextColorObs { get; set; }

		public IObservable<CVColor> MoreInfosButtonBackgroundColorObs { get; set; }

		/// <summary>
		/// Built again on each read from MoreInfosButtonBackgroundColorObs: a null color stays
		/// null, any other color comes back at 0.75 alpha. Reading it before the background
		/// observable is assigned calls Select on null.
		/// </summary>
		public IObservable<CVColor> MoreInfosButtonHighlightedBackgroundColorObs {
			get => MoreInfosButtonBackgroundColorObs
			.Select(color => color?.ColorWithAlpha(0.75f));
		}

		public IObservable<CVColor> ActionCategoriesSeparatorColorObs { get; set; }

		public ReactiveList<ActionCategoryViewModel> ActionCategories { get; protected set; }

		public ICommand HideActionCategoriesCommand { get; protected set; }

		public ReactiveCommand ToggleShowActionCategoriesCommand { get; protected set; }

		public bool ShowActionCategories {
			get => _showActionCategories;
			protected set => this.RaiseAndSetIfChanged(ref _showActionCategories, value);
		}

		public bool ShowMoreInfosButton {
			get => _showMoreInfosButton;
			protected set => this.RaiseAndSetIfChanged(ref _showMoreInfosButton, value);
		}

		public string MoreInfosButtonText { get; protected set; }

		public CVImage MoreInfosButtonIcon {
			get => _moreInfosButtonIcon;
			protected set => this.RaiseAndSetIfChanged(ref _moreInfosButtonIcon, value);
		}

		public void SetActionCategories(IEnumerable<ActionCategoryViewModel> actionsCategories)
		{
			// A new list instance replaces the old one and raises no change notification, so a
			// binding to the previous list keeps the old items.
			ActionCategories = new ReactiveList<ActionCategoryViewModel>();
			ActionCategories.AddRange(actionsCategories);

			// Toggle show action categories
			ToggleShowActionCategoriesCommand = new ReactiveCommand();
			RegisterDisposable(ToggleShowActionCategoriesCommand);
			RegisterDisposable(
				ToggleShowActionCategoriesCommand.Subscribe(_ => {
					// Each execution flips the flag, so starting from false the values alternate
					// true, false, true.
					ShowActionCategories = !ShowActionCategories;
				})
			);

			// Hide action categories command
			var hideActionCategoriesCommand = new ReactiveCommand();
			RegisterDisposable(hideActionCategoriesCommand);
			RegisterDisposable(
				hideActionCategoriesCommand
				.Subscribe(_ => {
					// Always forces false, so hiding an already hidden list changes nothing and
					// raises no notification.
					ShowActionCategories = false;
				})
			);
			// Published only as ICommand, so callers can execute it but not subscribe to it.
			HideActionCategoriesCommand = hideActionCategoriesCommand;

			// More infos button text
			MoreInfosButtonText = "step_more_info".Translate();

			// More infos button icon
			RegisterDisposable(
				MoreInfosButtonTextColorObs
				.Select(color => EnDurResources.Images.ArrowIcon.CreateTintedImageWithColor(color))
				.BindTo(this, self => self.MoreInfosButtonIcon)
			);

			// Setup commands
			SetupActionCategoriesSelection();
		}

		/// <summary>
		/// The button shows only while the list has at least one item and the supplied observable
		/// last emitted true. CombineLatest emits nothing until both sources have produced a value.
		/// Example: Count 3 with false gives false; Count 0 with true gives false; Count 2 with
		/// true gives true.
		/// </summary>
		public void SetShowMoreInfosButtonObs(IObservable<bool> showMoreInfosButtonObs)
		{
			// Combine latest with ations count greater than 0
			var showMoreInfosButtonObsCombined =
				Observable.CombineLatest(
					ActionCategories.WhenAnyValue(x => x.Count)
					.Select(count => count > 0),
					showMoreInfosButtonObs,
					(countGreaterThanZero, show) => countGreaterThanZero && show
				);

			RegisterDisposable(
				showMoreInfosButtonObsCombined
				.BindTo(this, self => self.ShowMoreInfosButton)
			);
		}

		public ReactiveCommand SelectActionCategoryCommand { get; protected set; }

		public ReactiveCommand SelectActionCategoryAtIndexCommand { get; protected set; }

		public ReactiveCommand DeselectSelectedActionCategoryCommand { get; protected set; }

		public ActionCategoryViewModel SelectedActionCategory {
			get => _selectedActionCategory;
			protected set => this.RaiseAndSetIfChanged(ref _selectedActionCategory, value);
		}

		/// <summary>
		/// Wires the three selection commands. Selecting by index and selecting directly share one
		/// path, so a category is stored and acted on the same way either way.
		/// </summary>
		void SetupActionCategoriesSelection()
		{
			// Select action category command
			var selectActionCategoryCommand = new ReactiveCommand();
			RegisterDisposable(selectActionCategoryCommand);
			// Change selected action category
			RegisterDisposable(
				// Change action category if new action category is selected
				selectActionCategoryCommand
				.WhereNotNull()
				.Cast<ActionCategoryViewModel>()
				// Store the selected action category
				.Do(selectedActionCategory => {
					// Stored before the subscriber runs, so SelectedActionCategory is already set
					// when the single action runs or navigation starts.
					SelectedActionCategory = selectedActionCategory;
				})
				// Subscribe action category
				.Subscribe(actionCategoryVM => {
					// If action category has only one action, select it automatically
					if (actionCategoryVM.Actions.Count == 1) {
						// When Count is 1, index 0 is the only valid index. The category's own
						// command handles the action, and no navigation happens.
						actionCategoryVM.SelectActionAtIndexCommand.Execute(0);
					}
					// Else navigate to this action category
					else {
						var tourRouter = DI.GetService<ITourRouter>();
						// The ?. means that when DI gives back no router, the selection stays
						// stored and no navigation takes place.
						tourRouter?.NavigateToActionCategory(actionCategoryVM, true);
					}
				})
			);
			SelectActionCategoryCommand = selectActionCategoryCommand;

			// Select action category with index command
			var selectActionCategoryAtIndexCommand = new ReactiveCommand();
			RegisterDisposable(selectActionCategoryAtIndexCommand);
			// Parameters go through Cast to int and then WhereIndexIsValidForList before
			// ActionCategories is indexed.
			RegisterDisposable(
				selectActionCategoryAtIndexCommand
				.Cast<int>()
				.WhereIndexIsValidForList(this, self => self.ActionCategories)
				.Select(index => ActionCategories[index])
				.Subscribe(vm => {
					// Routes through SelectActionCategoryCommand so index selection gets the same
					// store-then-act handling as direct selection.
					SelectActionCategoryCommand.Execute(vm);
				})
			);
			SelectActionCategoryAtIndexCommand = selectActionCategoryAtIndexCommand;

			// Deselect selected action category
			var deselectSelectedActionCategoryCommand = new ReactiveCommand();
			RegisterDisposable(deselectSelectedActionCategoryCommand);
			RegisterDisposable(
				deselectSelectedActionCategoryCommand
				.Where(_ => SelectedActionCategory != null)
				.Subscribe(_ => {
					SelectedActionCategory = null;
				})
			);
			DeselectSelectedActionCategoryCommand = deselectSelectedActionCategoryCommand;
		}
	}
}
