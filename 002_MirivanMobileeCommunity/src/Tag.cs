/*
 * Persisted tag row that also serves as a map item, a generic item and a favourite. Categories has
 * no column of its own; CategoriesAsString round-trips it as JSON. Related game actions and
 * mapping entries are queried by this tag's Id on first access and then cached. The interface
 * members expose the integer Id as text and Name as Title, and return fixed empty or null values
 * for subtitle and service.
 */
using System;
using SQLite;
using System.Linq;
using Mirivan.Mobile.Toolkit;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;

using ActiveRecord.Mobile;
using System.Linq.Expressions;

namespace Mirivan.Mobile.eCommunity
{
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	[Table("tags")]
	[DataContract]
	public class Tag : ActiveModel<Tag>, IGeolocalizableItem, IItem, Favouritable
	{
		public Tag()
		{
			// Both defaults lie outside the valid latitude and longitude ranges.
			Latitude = -1337d;
			Longitude = -666d;
		}

		private IEnumerable<GameAction> _actions;
		private IEnumerable<MappingEntry> _mappingEntries;

		#region Properties

		[DataMember(Name = "id")]
		[PrimaryKey]
		public int Id { get; set; }

		[DataMember(Name = "latitude")]
		public double Latitude { get; set; }

		[DataMember(Name = "longitude")]
		public double Longitude { get; set; }

		[DataMember(Name = "name")]
		[Indexed]
		public string Name { get; set; }

		[DataMember(Name = "comment")]
		public string Comment { get; set; }

		[DataMember(Name = "indication")]
		public string Indication { get; set; }

		[DataMember(Name = "observation")]
		public string Observation { get; set; }

		[DataMember(Name = "categories")]
		[Ignore]
		public List<String> Categories { get; set; }

		[IgnoreDataMember]
		public string CategoriesAsString
		{
			// A null Categories serializes to "null", which deserializes back to null.
			get { return JsonConvert.SerializeObject(Categories); }
			set { Categories = JsonConvert.DeserializeObject<List<String>>(value); }
		}

		public override string ToString()
		{
			return
				string.Format("[Tag: Id={0}, Latitude={1}, Longitude={2}, Name={3}, Categories={4}], Comment={5}, Indication={6}, Observation={7}",
					Id, Latitude, Longitude, Name, CategoriesAsString, Comment, Indication, Observation);
		}

		public static IEnumerable<Tag> FavouritedTags()
		{
			IDisposable connection;
			// Only favourited tags, in ascending Id order.
			return Query(out connection).Where(t => t.Favourited == true).OrderBy(t => t.Id);
		}

		[IgnoreDataMember]
		public IEnumerable<GameAction> Actions
		{
			get {
				
				// Cached on first read using the Id at that moment; a later Id change keeps the
				// earlier query.
				if(_actions == null)
					_actions = GameAction.Where(action => action.TotemId == Id);
				
				return _actions;
			}
		}

		[IgnoreDataMember]
		public IEnumerable<MappingEntry> MappingEntries
		{
			get {
				
				if(_mappingEntries == null)
					_mappingEntries = MappingEntry.Where(mapping => mapping.TagId == Id);
				
				return _mappingEntries;
			}
		}



		#endregion

		#region IGeolocalizableItem implementation

		[IgnoreDataMember]
		[Ignore]
		public CVLocationCoordinate2D Coordinate { get { return new CVLocationCoordinate2D(Latitude, Longitude); } }

		[IgnoreDataMember]
		[Ignore]
		public string Title { get { return this.Name; } }

		[IgnoreDataMember]
		[Ignore]
		public string Subtitle { get { return ""; } }

		[IgnoreDataMember]
		[Ignore]
		public string ServiceId { get { return null; } }

		[IgnoreDataMember]
		[Ignore]
		string IEntity.Id { get { return Id.ToString(); } }

		[IgnoreDataMember]
		public bool Favourited { get; set; }
		#endregion

		#region IStoreable implementation

		/// <summary>
		/// Sends IEntity.Save to the ActiveModel save of this row.
		/// </summary>
		bool IEntity.Save()
		{
			return base.Save();
		}

		#endregion
	}
}
