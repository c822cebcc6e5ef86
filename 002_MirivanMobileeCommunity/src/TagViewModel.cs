/*
 * Holds one tag's details and its game actions for display, and lets the user open an action
 * either by flat index or by grouped section and row. It can be built from a Tag already at hand,
 * or from a physical id and technology type. In the second case it starts in a loading state,
 * fills itself when the RFID client returns the tag, and falls back to the local marker table if
 * the request fails. Init copies the tag's fields, loads the actions whose TotemId matches, groups
 * them by category, creates the selection commands and saves Favourited changes back to the tag.
 */
using System;
using System.Collections.Generic;
using i18nNet;
using ActiveRecord.Mobile;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using ReactiveCommand = ReactiveUI.Legacy.ReactiveCommand;

namespace Mirivan.Mobile.eCommunity
{
	public class TagViewModel : ReactiveObject
	{
		int _id;
		public int Id {
			get {
				return _id;
			}
			set {
				this.RaiseAndSetIfChanged (ref _id, value);
			}
		}

		double _latitude;
		public double Latitude {
			get {
				return _latitude;
			}
			set {
				this.RaiseAndSetIfChanged (ref _latitude, value);
			}
		}

		double _longitude;
		public double Longitude {
			get {
				return _longitude;
			}
			set {
				this.RaiseAndSetIfChanged (ref _longitude, value);
			}
		}

		string _name;
		public string Name {
			get {
				return _name;
			}
			set {
				this.RaiseAndSetIfChanged (ref _name, value);
			}
		}

		List<string> _categories;
		public List<string> Categories {
			get {
				return _categories;
			}
			set {
				this.RaiseAndSetIfChanged (ref _categories, value);
			}
		}


		ReactiveList<GameAction> _actions;
		public ReactiveList<GameAction> Actions {
			get {
				return _actions;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _actions, value);
			}
		}

		List<IGrouping<string, GameAction>> _groupedActions;
		public List<IGrouping<string, GameAction>> GroupedActions {
			get {
				return _groupedActions;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _groupedActions, value);
			}
		}

		bool _showLoader;
		public bool ShowLoader {
			get {
				return _showLoader;
			}
			set {
				this.RaiseAndSetIfChanged (ref _showLoader, value);
			}
		}

		bool _showData;
		public bool ShowData {
			get {
				return _showData;
			}
			set {
				this.RaiseAndSetIfChanged (ref _showData, value);
			}
		}

		string _statusText;
		public string StatusText {
			get {
				return _statusText;
			}
			set {
				this.RaiseAndSetIfChanged (ref _statusText, value);
			}
		}

		bool _favourited;
		public bool Favourited {
			get {
				return _favourited;
			}
			set {
				this.RaiseAndSetIfChanged (ref _favourited, value);
			}
		}

		CVLocationCoordinate2D _coordinate;
		public CVLocationCoordinate2D Coordinate {
			get {
				return _coordinate;
			}
			protected set {
				this.RaiseAndSetIfChanged (ref _coordinate, value);
			}
		}

		public ReactiveCommand SelectActionAtIndex {
			get;
			protected set;
		}

		public ReactiveCommand SelectActionAtIndexPath {
			get;
			protected set;
		}

		GameAction _selectedAction;
		public GameAction SelectedAction {
			get {
				return _selectedAction;
			}
			set {
				this.RaiseAndSetIfChanged (ref _selectedAction, value);
			}
		}

		public IRFIDRouter Router {
			get;
			protected set;
		}

		/// <summary>
		/// Actions must exist before Init, because Init clears it.
		/// </summary>
		public TagViewModel (Tag tag, IRFIDRouter router = null)
		{
			Actions = new ReactiveList<GameAction> ();

			Init (tag, router);
		}

		public TagViewModel (int physicalId, TechnologyType type, IRFIDRouter router = null, IAnalyticsClient analytics = null)
		{
			Router = router ?? DI.GetService<IRFIDRouter> ();
			_analytics = analytics ?? DI.GetService<IAnalyticsClient> ();

			Actions = new ReactiveList<GameAction> ();

			ShowLoader = true;
			ShowData = false;
			StatusText = "downloading...".Translate ();

			// A matching local marker means a cached copy exists, so the client gets a one-second
			// timeout. Otherwise TimeSpan.Zero is passed.
			bool tagIsInDb = Marker.All().Any (marker => marker.PhysicalId == physicalId && marker.TechnologyType == type);
			TimeSpan timeout = new TimeSpan();
			if (tagIsInDb)
			{
				timeout = TimeSpan.FromSeconds(1);
			}

			// On success the scan is reported and Init fills the view model from the returned tag.
			DI.GetService<IRFIDClient>().GetTag(physicalId, type, timeout, default(System.Threading.CancellationToken)).Subscribe (tag => {
				ShowLoader = false;
				ShowData = true;

				if (_analytics != null)
				{
					_analytics.SendEvent(AnalyticsEvents.Events.TotemScanned(tag.Name));
				}
				Init(tag, router);
			}, ex => {
				// On failure with a local marker, the first matching marker's LocationId is used
				// to load the tag from local storage.
				if (tagIsInDb) {
					var marker = Marker.All().First (m => m.PhysicalId == physicalId && m.TechnologyType == type);
					var tag = Tag.Find(marker.LocationId);
					if (tag != null && _analytics != null)
					{
						_analytics.SendEvent(AnalyticsEvents.Events.TotemScanned(tag.Name));
					}
					// Tag.Find may return null; a marker pointing at a missing location shows the
					// error message instead.
					if (tag != null) {
						Init(tag, router);
						ShowData = true;
					} else {
						ShowLoader = false;
						StatusText = ex.Message;
					}
				} else {
					// With no local marker, the loader is hidden and the error message is shown.
					ShowLoader = false;
					StatusText = ex.Message;
				}
			});
			
		}

		Tag _tag;
		IAnalyticsClient _analytics;

		/// <summary>
		/// Each call replaces the tag, the commands and the action lists, and adds new
		/// subscriptions.
		/// </summary>
		void Init (Tag tag, IRFIDRouter router)
		{
			_tag = tag;

			SelectActionAtIndexPath = new ReactiveCommand ();
			SelectActionAtIndex = new ReactiveCommand ();

			Router = router ?? DI.GetService<IRFIDRouter> ();

			Name = tag.Name;
			Latitude = tag.Latitude;
			Longitude = tag.Longitude;
			Coordinate = new CVLocationCoordinate2D (Latitude, Longitude);
			Id = tag.Id;
			Categories = tag.Categories;
			Favourited = tag.Favourited;

			Actions.Clear ();
			// This filters on Id, which is assigned just above, so that assignment must come
			// first.
			Actions.AddRange (GameAction.Where (action => action.TotemId == Id).ToList ());

			// GroupedActions is a snapshot and does not follow later changes to Actions. Groups
			// keep the order in which each category first appears.
			GroupedActions = Actions.GroupBy(action => action.Category).ToList();

			SelectActionAtIndex.Subscribe (indexObj =>
                {
					// The parameter must be a boxed int that is a valid index into the flat
					// Actions list.
					int index = (int) indexObj;
					var action = Actions[index];
                    SelectedAction = action;
                    this.Router.NavigateToAction (Actions [index]);
                });

			// Section picks the group and Row picks the item inside it. For categories A, B, A the
			// groups are A = [0, 2] and B = [1], so section 0, row 1 is the third action.
			SelectActionAtIndexPath.Cast<CVIndexPath> ().Select (indexPath => {
				return GroupedActions.ElementAt(indexPath.Section).ElementAt(indexPath.Row);
			}).Subscribe (action => {
					this.Router.NavigateToAction(action);
				});

				ShowData = true;
				ShowLoader = false;

			// ObservableForProperty reports only changes made after it subscribes. Each change is
			// written to the tag and saved immediately.
			this.ObservableForProperty (self => self.Favourited).Select (change => change.Value).Subscribe (fav =>
				{
					_tag.Favourited = fav;
					_tag.Save();
				});
			}
	}
}
