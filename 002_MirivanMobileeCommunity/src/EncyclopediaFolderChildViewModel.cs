/*
 * Wraps one entry of an encyclopedia folder, either a subfolder or a game action, as a bindable
 * list row with a name, a tinted icon and a background color. The constructor used decides Type.
 * The icon is tinted with the full background color once the entry has been seen, and with that
 * color at 0.3 alpha before then. For a folder, the seen flag is read at construction and again on
 * each RefreshIcon call. For an action, the icon is rebuilt whenever the wrapped ActionViewModel's
 * Seen value changes.
 */
using Mirivan.Mobile.Toolkit;
using static Mirivan.Mobile.eCommunity.EnDurResources;
using i18nNet;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Newtonsoft.Json;
using System.Reactive;
using ReactiveUI;
using ReactiveUI.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	public class EncyclopediaFolderChildViewModel : BaseViewModel
	{
		string _name;
		public string Name {
			get { return _name; }
			set { this.RaiseAndSetIfChanged(ref _name, value); }
		}

		CVImage _icon;
		public CVImage Icon {
			get { return _icon; }
			set { this.RaiseAndSetIfChanged(ref _icon, value); }
		}
		/// <summary>
		/// Always the unfaded color given to the constructor, even while the icon itself is drawn
		/// faded.
		/// </summary>
		public CVColor BackgroundColor { get; protected set; }
		/// <summary>
		/// Set only by the game-action constructor, so it stays null for folder rows.
		/// </summary>
		public ActionViewModel ActionVM {
			get;
			set;
		}

		EncyclopediaFolderChildType _type;
		public EncyclopediaFolderChildType Type {
			get { return _type; }
			set { this.RaiseAndSetIfChanged(ref _type, value); }
		}

		/// <summary>
		/// Both fields are set only by the folder constructor and are read by RefreshIcon.
		/// </summary>
		EncyclopediaFolder _folder;
		CVColor _color;

		public EncyclopediaFolderChildViewModel(EncyclopediaFolder child, CVColor backgroundColor) 
		{
			_folder = child;
			_color = backgroundColor;

			this.Type = EncyclopediaFolderChildType.EncyclopediaFolder;
			this.BackgroundColor = backgroundColor;
            var c = child.Seen ? backgroundColor : backgroundColor.ColorWithAlpha(0.3f);
			this.Icon = Images.EncyclopediaImageFolder.CreateTintedImageWithColor(c);
			this.Name = child.Name;
		}


		public EncyclopediaFolderChildViewModel(GameAction child, CVColor backgroundColor, CVColor foregroundColor)
		{
			// The colors are crossed over here: the row's background color becomes the action's
			// category text color, and the foreground color becomes the category background.
			this.ActionVM = ActionViewModel.FromAction (child,
				new ActionDesignViewModel {
					ActionCategoryTextColorObs = Observable.Return (backgroundColor),
					ActionCategoryBackgroundColorObs = Observable.Return (foregroundColor)
				});
			
            this.Type = EncyclopediaFolderChildType.GameAction;
			this.Name = child.Name;
            this.BackgroundColor = backgroundColor;

            // WhenAnyValue emits the current Seen value on subscription, so the icon is set during
            // construction as well as on later changes. The subscription is registered so that it
            // ends when this view model is disposed.
            this.RegisterDisposable(this.ActionVM.WhenAnyValue(vm => vm.Seen).Subscribe(seen => 
                {
                    var c = seen ? backgroundColor : backgroundColor.ColorWithAlpha(0.3f);
                    this.Icon = Images.ActionIconWithActionType(child.ActionType).CreateTintedImageWithColor(c);
                }));
		}

		/// <summary>
		/// Retints the folder icon from the folder's current Seen flag, using the same rule as the
		/// folder constructor. The caller sets Seen first and then calls this, because the flag is
		/// read here.
		/// </summary>
		public void RefreshIcon()
		{
			var c = _folder.Seen ? _color : _color.ColorWithAlpha(0.3f);
			this.Icon = Images.EncyclopediaImageFolder.CreateTintedImageWithColor(c);
		}

		public enum EncyclopediaFolderChildType
		{
			GameAction,
			EncyclopediaFolder
		}

	}
}
