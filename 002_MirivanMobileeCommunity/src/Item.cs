using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SQLite;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Persisted item of a service, filled from the JSON contract and stored in the "items" table
	/// keyed by Id. Nested values are kept as JSON text columns; schedules go to their own table
	/// keyed by ItemId. Locked and Favourited are local only.
	/// </summary>
	[DataContract]
	[ActiveDatabase ("ActiveDatabase.ECommunity")]
	[Table ("items")]
	public class Item : ActiveModel<Item>, IGeolocalizableItem, IItem, IEntity, Favouritable, Geolocalizable
	{
		[DataMember (Name = "schedules")]
		List<Schedule> _schedules;

		FilterAttribute[] _filterAttributes;
		Service _parent;
		IEnumerable<GameAction> _actions;

		[DataMember (Name = "id"), PrimaryKey]
		public string Id { get; set; }

		[DataMember (Name = "service_id"), Indexed]
		public string ServiceId { get; set; }

		[DataMember (Name = "title")]
		public string Title { get; set; }

		[DataMember (Name = "subtitle")]
		public string Subtitle { get; set; }

		[DataMember (Name = "brief")]
		public string Brief { get; set; }

		[DataMember (Name = "content")]
		public string Content { get; set; }

		[DataMember (Name = "thumbnail_url")]
		public string ThumbnailUrl { get; set; }

		[DataMember (Name = "thumbnail"), Ignore]
		public Thumbnail Thumbnail { get; set; }

		[DataMember (Name = "gallery"), Ignore]
		public List<Thumbnail> Gallery { get; set; }

		[DataMember (Name = "latitude")]
		public double Latitude { get; set; }

		[DataMember (Name = "longitude")]
		public double Longitude { get; set; }

		[DataMember (Name = "action_url")]
		public string ActionUrl { get; set; }

		[DataMember (Name = "permalink")]
		public string Permalink { get; set; }

		[DataMember (Name = "published_at")]
		public long PublishedAt { get; set; }

		[DataMember (Name = "event_begin_at")]
		public long? EventBeginAt { get; set; }

		[DataMember (Name = "event_end_at")]
		public long? EventEndAt { get; set; }

		[DataMember (Name = "score")]
		public int? Score { get; set; }

		[DataMember (Name = "ext"), Ignore]
		public Dictionary<string, string> Ext { get; set; }

		[DataMember (Name = "contact"), Ignore]
		public Dictionary<string, string> Contact { get; set; }

		[DataMember (Name = "order_by_int_asc")]
		public int? OrderByIntAsc { get; set; }

		[DataMember (Name = "order_by_int_desc")]
		public int? OrderByIntDesc { get; set; }

		[DataMember (Name = "order_by_string_asc")]
		public string OrderByStringAsc { get; set; }

		[DataMember (Name = "order_by_string_desc")]
		public string OrderByStringDesc { get; set; }

		[DataMember (Name = "qr_code_id")]
		public string QrCodeId { get; set; }

		[DataMember (Name = "nfc_id")]
		public string NfcId { get; set; }

		[DataMember (Name = "ble_id")]
		public string BleId { get; set; }

		/// <summary>
		/// Decoded on first read from EncodedFilterAttributes (the stored column); setting it
		/// encodes it again.
		/// </summary>
		[DataMember (Name = "filter_attributes"), Ignore]
		public FilterAttribute[] FilterAttributes {
			get { return _filterAttributes ?? (_filterAttributes = FilterUtil.DecodedFilterAttributesForItem (this)); }
			set {
				_filterAttributes = value;
				EncodedFilterAttributes = value == null ? null : FilterUtil.EncodedFilterAttributesForItem (this);
			}
		}

		[IgnoreDataMember]
		public string EncodedFilterAttributes { get; set; }

		[IgnoreDataMember]
		public string ThumbnailAsString {
			get { return JsonConvert.SerializeObject (Thumbnail); }
			set { Thumbnail = JsonConvert.DeserializeObject<Thumbnail> (value ?? "null"); }
		}

		[IgnoreDataMember]
		public string GalleryAsString {
			get { return JsonConvert.SerializeObject (Gallery); }
			set { Gallery = JsonConvert.DeserializeObject<List<Thumbnail>> (value ?? "null"); }
		}

		[IgnoreDataMember]
		public string ExtAsString {
			get { return JsonConvert.SerializeObject (Ext); }
			set { Ext = JsonConvert.DeserializeObject<Dictionary<string, string>> (value ?? "null"); }
		}

		[IgnoreDataMember]
		public string ContactAsString {
			get { return JsonConvert.SerializeObject (Contact); }
			set { Contact = JsonConvert.DeserializeObject<Dictionary<string, string>> (value ?? "null"); }
		}

		[IgnoreDataMember]
		public bool Locked { get; set; }

		[IgnoreDataMember]
		public bool Favourited { get; set; }

		[IgnoreDataMember]
		public DateTime CreatedAt { get; set; }

		[IgnoreDataMember]
		public DateTime UpdatedAt { get; set; }

		#region Relations

		/// <summary>
		/// The service of ServiceId, looked up once and cached; null when it is not stored.
		/// </summary>
		[Ignore, IgnoreDataMember]
		public Service Parent {
			get { return _parent ?? (_parent = ActiveModel<Service>.Find (ServiceId)); }
		}

		[Ignore, IgnoreDataMember]
		public IEnumerable<GameAction> Actions {
			get { return _actions ?? (_actions = ActiveModel<GameAction>.Where (action => action.ItemId == Id).ToList ()); }
		}

		/// <summary>
		/// The schedules received with the item, or else those stored for its id.
		/// </summary>
		[Ignore, IgnoreDataMember]
		public List<Schedule> Schedules {
			get { return _schedules ?? (_schedules = ActiveModel<Schedule>.Where (s => s.ItemId == Id).ToList ()); }
		}

		#endregion
		#region Contact

		[Ignore, IgnoreDataMember] public string ContactFirstname { get { return ContactValue ("firstname"); } }
		[Ignore, IgnoreDataMember] public string ContactLastname { get { return ContactValue ("lastname"); } }
		[Ignore, IgnoreDataMember] public string ContactEmail { get { return ContactValue ("email"); } }
		[Ignore, IgnoreDataMember] public string ContactPhone { get { return ContactValue ("phone"); } }
		[Ignore, IgnoreDataMember] public string ContactStreet { get { return ContactValue ("street"); } }
		[Ignore, IgnoreDataMember] public string ContactZipCode { get { return ContactValue ("zip_code"); } }
		[Ignore, IgnoreDataMember] public string ContactCity { get { return ContactValue ("city"); } }
		[Ignore, IgnoreDataMember] public string ContactState { get { return ContactValue ("state"); } }
		[Ignore, IgnoreDataMember] public string ContactCountry { get { return ContactValue ("country"); } }
		[Ignore, IgnoreDataMember] public string ContactWebsite { get { return ContactValue ("website"); } }

		string ContactValue (string key)
		{
			string value = null;
			if (Contact != null)
				Contact.TryGetValue (key, out value);
			return value;
		}

		public bool HasContact ()
		{
			return Contact != null && Contact.Values.Any (v => !string.IsNullOrWhiteSpace (v));
		}

		#endregion
		#region Geolocalizable

		/// <summary>
		/// 0/0 stands for "no position" and gives an invalid coordinate.
		/// </summary>
		[Ignore, IgnoreDataMember]
		public CVLocationCoordinate2D Coordinate {
			get { return Latitude == 0 && Longitude == 0 ? new CVLocationCoordinate2D (91, 181) : new CVLocationCoordinate2D (Latitude, Longitude); }
		}

		/// <summary>
		/// The map pin of the item's service, "service_pin_&lt;service id&gt;.png" among the app
		/// resources.
		/// </summary>
		[Ignore, IgnoreDataMember]
		public string GeolocationPinFilePath {
			get { return CVAppResourcesUtil.PathFromFileName ("service_pin_" + ServiceId + ".png"); }
		}

		public bool HasGeolocationPin ()
		{
			return File.Exists (GeolocationPinFilePath);
		}

		#endregion

		public bool IsEvent ()
		{
			return EventBeginAt.HasValue || EventEndAt.HasValue;
		}

		protected override void BeforeSave ()
		{
			base.BeforeSave ();

			var now = DateTime.Now;

			if (CreatedAt.Equals (default(DateTime)))
				CreatedAt = now;

			UpdatedAt = now;
		}

		/// <summary>
		/// Saves the item and, when it carries schedules, replaces its stored schedules.
		/// </summary>
		public new bool Save ()
		{
			var saved = base.Save ();
			if (saved)
				SaveSchedules (new [] { this });
			return saved;
		}

		#region Queries

		/// <summary>
		/// Inserts or replaces the items, then replaces the stored schedules of every item that
		/// carries schedules.
		/// </summary>
		public static new int InsertOrReplaceAll (IEnumerable<Item> items)
		{
			var list = items.ToList ();
			var res = ActiveModel<Item>.InsertOrReplaceAll (list);
			SaveSchedules (list);
			return res;
		}

		static void SaveSchedules (IEnumerable<Item> items)
		{
			var withSchedules = items.Where (i => i._schedules != null).ToList ();
			if (withSchedules.Count == 0)
				return;

			var ids = withSchedules.Select (i => i.Id).ToList ();
			ActiveModel<Schedule>.DeleteWhere (s => ids.Contains (s.ItemId));

			var schedules = withSchedules.SelectMany (i => i._schedules.Select (s => {
				s.ItemId = i.Id;
				return s;
			})).ToList ();
			ActiveModel<Schedule>.InsertOrReplaceAll (schedules);
		}

		/// <summary>
		/// Deletes the matching items together with their schedules.
		/// </summary>
		public static int DeleteWhereWithSchedules (Expression<Func<Item, bool>> predicate)
		{
			var ids = Where (predicate).Select (i => i.Id).ToList ();
			ActiveModel<Schedule>.DeleteWhere (s => ids.Contains (s.ItemId));
			return DeleteWhere (predicate);
		}

		/// <summary>
		/// The item whose flash id for the technology is physicalId; GPS has no flash id.
		/// </summary>
		public static Item FindWithPhysicalIdAndTechnology (string physicalId, TechnologyType technology)
		{
			switch (technology) {
			case TechnologyType.QRCode:
				return Where (i => i.QrCodeId == physicalId).FirstOrDefault ();
			case TechnologyType.NFC:
				return Where (i => i.NfcId == physicalId).FirstOrDefault ();
			case TechnologyType.BLE:
				return Where (i => i.BleId == physicalId).FirstOrDefault ();
			default:
				return null;
			}
		}

		/// <summary>
		/// The connection handed out by Query stays open while the caller enumerates the result.
		/// </summary>
		public static IEnumerable<Item> FavouritedItems ()
		{
			IDisposable connection;
			return Query (out connection).Where (i => i.Favourited == true).OrderBy (i => i.Id);
		}

		#endregion
		#region Filter criteria

		/// <summary>
		/// An item with schedules matches when one schedule is active on a day of the criterion's
		/// period; otherwise an event matches when its range meets the period. Other items never
		/// match.
		/// </summary>
		public static bool MatchingPeriodCriterion (Item item, FilterCriterion criterion)
		{
			var begin = criterion.BeginDate;
			var end = criterion.EndDate;

			if (item.Schedules.Count > 0)
				return item.Schedules.Any (s => ScheduleMatchesPeriod (s, begin, end));

			if (!item.IsEvent ())
				return false;

			var eventBegin = (item.EventBeginAt ?? item.EventEndAt.Value).AsUnixTimestamp ().ToLocalTime ();
			var eventEnd = (item.EventEndAt ?? item.EventBeginAt.Value).AsUnixTimestamp ().ToLocalTime ();
			return eventBegin <= end && eventEnd >= begin;
		}

		static bool ScheduleMatchesPeriod (Schedule schedule, DateTime begin, DateTime end)
		{
			var scheduleBegin = schedule.BeginAt.ToLocalTime ();
			var scheduleEnd = schedule.EndAt.ToLocalTime ();
			var from = scheduleBegin > begin ? scheduleBegin : begin;
			var to = scheduleEnd < end ? scheduleEnd : end;

			if (from > to)
				return false;
			// Six days or more always touch all seven days of the week.
			if ((to - from).TotalDays >= 6)
				return schedule.HappensBetweenDaysOfWeek (DayOfWeek.Sunday, DayOfWeek.Saturday);
			if (from.DayOfWeek <= to.DayOfWeek)
				return schedule.HappensBetweenDaysOfWeek (from.DayOfWeek, to.DayOfWeek);
			return schedule.HappensBetweenDaysOfWeek (from.DayOfWeek, DayOfWeek.Saturday)
				|| schedule.HappensBetweenDaysOfWeek (DayOfWeek.Sunday, to.DayOfWeek);
		}

		/// <summary>
		/// The option value is a day offset (0 today, -7 seven days ago): the item matches when it
		/// was published since the start of that day.
		/// </summary>
		public static bool MatchingNewsCriterion (Item item, FilterCriterion criterion)
		{
			int days;
			if (!int.TryParse (criterion.SelectedOptionValue, out days))
				return true;

			return item.PublishedAt >= DateTime.Today.AddDays (days).ToUnixTimestamp ();
		}

		#endregion
	}
}
