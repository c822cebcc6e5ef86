/*
 * Holds small view models used by list widgets. A carousel variant of ItemsViewModel turns off
 * automatic navigation to a single item and draws cells on a half-transparent background. An event
 * wrapper fills a missing begin or end time one hour from the other. A contact wrapper exposes an
 * Item's contact fields. ItemDesigner hands out the even or odd cell design, both built from the
 * design view model.
 */
using System;
using System.Collections.Generic;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity.Domain;
using System.Reactive.Linq;
using System.Linq;
using ReactiveUI;
using System.Reactive.Concurrency;
using Action = System.Action;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Both constructors forward their arguments to ItemsViewModel unchanged and only switch off
	/// ShouldAutomaticallyNavigateToSingleItem. The first takes a parent id and an item cap, the
	/// second an existing bucket of items.
	/// </summary>
	public class CarouselItemsViewModel : ItemsViewModel
	{
		public CarouselItemsViewModel (String parentID, int maxNumberOfItems = 0, IDesignViewModel designViewModel = null, ItemDesigner itemDesigner = null, IECommunityRouter router = null, IECommunityClient client = null) : base(parentID, maxNumberOfItems, designViewModel, itemDesigner, router, client)
		{
			ShouldAutomaticallyNavigateToSingleItem = false;
		}

		public CarouselItemsViewModel (IEnumerable<Item> bucket, float cellheight, String title = "", IDesignViewModel designViewModel = null, ItemDesigner itemDesigner = null, IECommunityRouter router = null, IEnumerable<Filter> filters = null) : base(bucket, cellheight, title, designViewModel, itemDesigner, router, filters)
		{
			ShouldAutomaticallyNavigateToSingleItem = false;
		}

		/// <summary>
		/// Takes the design for the item's index and overrides its background with the even-cell
		/// background at 50% alpha, so odd rows get it too. It does this for the current color and
		/// for every later color change, then attaches the design to the element.
		/// </summary>
		override protected ProximityElement<ItemViewModel> ApplyStyle (ProximityElement<ItemViewModel> proximityElement, int index)
		{
			IDesignViewModel designer = DesignViewModel;
			ItemDesignInfo designInfo = _itemDesigner.DesignForItem (index);

			designInfo.BackgroundColor = designer.ListEvenCellBackgroundColor.ColorWithAlpha(0.5f);
			// WhereNotNull drops null colors before ColorWithAlpha is applied.
			designInfo.BackgroundColorObs = designer.ListEvenCellBackgroundColorObs.WhereNotNull().Select(color => color.ColorWithAlpha(0.5f));

			proximityElement.Element.Design = designInfo;

			return proximityElement;
		}
	}

	public class EventViewModel : BaseViewModel
	{
		Item _item;
		DateTime _beginDate;
		DateTime _endDate;

		public DateTime BeginDate {
			get {
				return _beginDate;
			}
			protected set {
				_beginDate = value;
			}
		}

		public DateTime EndDate {
			get {
				return _endDate;
			}
			protected set {
				_endDate = value;
			}
		}

		/// <summary>
		/// Title and Description are read from the item on each access, not stored.
		/// </summary>
		public override string Title {
			get {
				return _item.Title;
			}
		}

		public string Description {
			get {
				return _item.Subtitle;
			}
		}

		/// <summary>
		/// Fills whichever end is missing one hour from the other. A begin of 10:00 with no end
		/// gives 10:00 to 11:00, and an end of 15:00 with no begin gives 14:00 to 15:00. With
		/// neither set, both stay at default(DateTime).
		/// </summary>
		public EventViewModel (Item item)
		{
			_item = item;

			if (item.EventBeginAt.HasValue) {
				BeginDate = item.EventBeginAt.Value.AsUnixTimestamp ();
				if (!item.EventEndAt.HasValue)
					EndDate = BeginDate + TimeSpan.FromHours (1);
			}

			if (item.EventEndAt.HasValue) {
				EndDate = item.EventEndAt.Value.AsUnixTimestamp ();
				if (!item.EventBeginAt.HasValue)
					BeginDate = EndDate - TimeSpan.FromHours (1);
			}
		}
	}

	/// <summary>
	/// Every contact field is read live from the item; only Title is stored, once, at construction.
	/// </summary>
	public class ContactViewModel : BaseViewModel
	{
		Item _item;

		public string Email {
			get {
				return _item.ContactEmail;
			}
		}

		public string Phone {
			get {
				return _item.ContactPhone;
			}
		}

		public string Website {
			get {
				return _item.ContactWebsite;
			}
		}

		public string Firstname {
			get {
				return _item.ContactFirstname;
			}
		}

		public string Lastname {
			get {
				return _item.ContactLastname;
			}
		}

		public string Country {
			get {
				return _item.ContactCountry;
			}
		}

		public string State {
			get {
				return _item.ContactState;
			}
		}

		public string Street {
			get {
				return _item.ContactStreet;
			}
		}

		public string City {
			get {
				return _item.ContactCity;
			}
		}

		public string ZipCode {
			get {
				return _item.ContactZipCode;
			}
		}

		public string Address {
			get {
				// Null parts show as empty, leaving separators behind. For example, "Main St, 1234
				// , X" when City is null.
				return String.Format("{0}, {1} {2}, {3}", Street, ZipCode, City, Country);
			}
		}

		/// <summary>
		/// Joined with a single space, so a null first name gives " Smith".
		/// </summary>
		public string Name {
			get {
				return String.Format("{0} {1}", Firstname, Lastname);
			}
		}

		public ContactViewModel (Item item)
		{
			_item = item;
			// Title is assigned once here, while Name recomputes on each read.
			Title = Name;
		}
	}

	public class ItemDesigner
	{
		public ItemDesignInfo EvenDesignInfo {
			get;
			set;
		}

		public ItemDesignInfo OddDesignInfo {
			get;
			set;
		}

		/// <summary>
		/// Chooses by index.IsEven(): EvenDesignInfo when it holds, OddDesignInfo otherwise. Either
		/// may be null if it was never set.
		/// </summary>
		public ItemDesignInfo DesignForItem (int index)
		{
			if (index.IsEven ())
				return EvenDesignInfo;
			else
				return OddDesignInfo;
		}

		/// <summary>
		/// Uses the DI container when no design view model is passed. Even and odd designs differ
		/// only in background, title, brief and distance text colors. Subtitle color, distance
		/// background and cell height are the same in both. Each value comes with an observable for
		/// later changes.
		/// </summary>
		public static ItemDesigner CreateDefault (IDesignViewModel designViewModel = null, float cellHeight = 44f)
		{
			designViewModel = designViewModel ?? DI.GetService<IDesignViewModel>();

			return new ItemDesigner {
				EvenDesignInfo = new ItemDesignInfo {
					BackgroundColor = designViewModel.ListEvenCellBackgroundColor,
					BackgroundColorObs = designViewModel.ListEvenCellBackgroundColorObs,
					TitleTextColor = designViewModel.ListEvenCellTextColor,
					TitleTextColorObs = designViewModel.ListEvenCellTextColorObs,
					SubtitleTextColor = designViewModel.ListBackgroundColor,
					SubtitleTextColorObs = designViewModel.ListBackgroundColorObs,
					BriefTextColor = designViewModel.ListEvenCellTextColor,
					BriefTextColorObs = designViewModel.ListEvenCellTextColorObs,
					DistanceTextColor = designViewModel.ListEvenCellTextColor,
					DistanceTextColorObs = designViewModel.ListEvenCellTextColorObs,
					DistanceBackgroundImage = CVImage.FromCache(designViewModel.ItemDistanceBackgroundFilePath),
					DistanceBackgroundFilePathObs = designViewModel.ItemDistanceBackgroundFilePathObs,
					CellHeight = cellHeight
				},
				OddDesignInfo = new ItemDesignInfo {
					BackgroundColor = designViewModel.ListOddCellBackgroundColor,
					BackgroundColorObs = designViewModel.ListOddCellBackgroundColorObs,
					TitleTextColor = designViewModel.ListOddCellTextColor,
					TitleTextColorObs = designViewModel.ListOddCellTextColorObs,
					SubtitleTextColor = designViewModel.ListBackgroundColor,
					SubtitleTextColorObs = designViewModel.ListBackgroundColorObs,
					BriefTextColor = designViewModel.ListOddCellTextColor,
					BriefTextColorObs = designViewModel.ListOddCellTextColorObs,
					DistanceTextColor = designViewModel.ListOddCellTextColor,
					DistanceTextColorObs = designViewModel.ListOddCellTextColorObs,
					DistanceBackgroundImage = CVImage.FromCache(designViewModel.ItemDistanceBackgroundFilePath),
					DistanceBackgroundFilePathObs = designViewModel.ItemDistanceBackgroundFilePathObs,
					CellHeight = cellHeight
				}
			};
		}

		/// <summary>
		/// No height is passed, so the 44 default applies. The odd slot is given the even design,
		/// so every row looks alike.
		/// </summary>
		public static ItemDesigner CreateEvenOnly (IDesignViewModel designViewModel = null)
		{
			var designer = CreateDefault (designViewModel);
			designer.OddDesignInfo = designer.EvenDesignInfo;

			return designer;
		}

		/// <summary>
		/// Mirror of CreateEvenOnly: the even slot is given the odd design, also at the 44 default
		/// height.
		/// </summary>
		public static ItemDesigner CreateOddOnly (IDesignViewModel designViewModel = null)
		{
			var designer = CreateDefault (designViewModel);
			designer.EvenDesignInfo = designer.OddDesignInfo;

			return designer;
		}
	}
}
