/*
 * Defines the service record, stored in the "services" SQLite table and filled from serialized
 * data. Services form a tree through ParentId. Subservices, Items and Filters are loaded lazily by
 * ID and cached per instance. Static helpers list top-level and leaf services and build the paths
 * of per-service resource images. BeforeSave stamps the creation and update times.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using SQLite;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using ZXing;
using i18nNet;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	[ActiveDatabase ("ActiveDatabase.ECommunity")]
	[Table("services")]
	public class Service : ActiveModel<Service>, IGeolocalizableItem, IItem, IEntity, Favouritable, Geolocalizable, IRoutableService
	{
		/// <summary>
		/// These numeric values are what a stored or received cells_style maps to.
		/// </summary>
		public enum CellStyle {
			Standard = 0,
			Timeline = 1,
			TreasureHunt = 2,
			Galery = 3
		}

		private IEnumerable<Service> _subservices;
		private IReadOnlyList<Item> _items;
		private IReadOnlyList<Filter> _filters;

		[DataMember(Name = "featured")]
		public bool Featured { get; set; }

		[DataMember(Name = "linked_to_totems")]
		public bool LinkedToTotems { get; set; }

		[DataMember(Name = "linked_totems_category")]
		public bool LinkedTotemsCategory { get; set; }

		[DataMember(Name = "action_url")]
		public string ActionUrl { get; set; }

		[DataMember(Name = "custom_id")]
		public string CustomId { get; set; }

		[DataMember(Name = "description")]
		public string Description { get; set; }

		[DataMember(Name = "id"), PrimaryKey]
		public string Id { get; set; }

		[DataMember(Name = "latitude")]
		public double Latitude { get; set; }

		[DataMember(Name = "longitude")]
		public double Longitude { get; set; }

		[DataMember(Name = "parent_id")]
		public string ParentId { get; set; }

		[DataMember(Name = "subtitle")]
		public string Subtitle { get; set; }

		[DataMember(Name = "title")]
		public string Title { get; set; }

		[DataMember(Name = "type")]
		public ServiceType Type { get; set; }

		[DataMember(Name = "order")]
		public int Order { get; set; }

		[DataMember(Name = "cell_height")]
		public int CellHeight { get; set; }

		[DataMember(Name = "items_locked")]
		public bool ItemsLocked { get; set; }

		[DataMember(Name = "flashable")]
		public bool Flashable { get; set; }

		[DataMember(Name = "hide")]
		public bool Hide { get; set; }

		[DataMember(Name = "header_link")]
		public string HeaderLink { get; set; }

		[DataMember(Name = "footer_link")]
		public string FooterLink { get; set; }

		[DataMember(Name = "cells_style")]
		public CellStyle CellsStyle { get; set; }

		[DataMember(Name = "thumbnail_url")]
		public string ThumbnailUrl { get; set; }

		[DataMember(Name = "live_data_enabled")]
		public bool LiveDataEnabled { get; set; }

		public DateTime CreatedAt { get; protected set; }

		public DateTime UpdatedAt { get; protected set; }

		public long ItemsDownloadedAtServer { get; set; }

		public DateTime ItemsDownloadedAt { get; set; }

		public DateTime ItemsResourcesDownloadedAt { get; set; }

		public Service () : base()
		{
		}

		/// <summary>
		/// CreatedAt is set only while it still holds its default value, so it keeps the time of
		/// the first save. UpdatedAt changes on every save. Both use local time.
		/// </summary>
		protected override void BeforeSave ()
		{
			base.BeforeSave ();

			var now = DateTime.Now;

			if (CreatedAt.Equals (default(DateTime)))
				CreatedAt = now;

			UpdatedAt = now;
		}

		
		#region Attribute referenced expressions

		/// <summary>
		/// The first access stores the query for child services ordered by Order. Unlike Items and
		/// Filters, this query is not turned into a list.
		/// </summary>
		[Ignore, IgnoreDataMember]
		public IEnumerable<Service> Subservices {
			get { 
				if (_subservices == null) {
					IDisposable connection;
					_subservices = Query (out connection).Where (s => 
						s.ParentId == Id).OrderBy (s => s.Order);
				}
				return _subservices; 
			}
		}

		[Ignore, IgnoreDataMember]
		public IReadOnlyList<Item> Items {
			get {
				// The first access loads the list and keeps it in _items. Later changes in the
				// database are not seen by this instance.
				return _items ?? (_items = ActiveModel<Item>.Where (i => 
					i.ServiceId == Id, 0, 20).ToList ());
			}
		}

		[Ignore, IgnoreDataMember]
		public IReadOnlyList<Filter> Filters {
			get {
				return _filters ?? (_filters = ActiveModel<Filter>.Where (f => 
					f.ServiceId == Id, 0, 20).ToList ());
			}
		}
			
		#endregion
		#region Utility methods

		public static IEnumerable<Service> TopServices ()
		{
			IDisposable connection;
			// A service is top-level when its ParentId is null or an empty string.
			return Query (out connection).Where (s => s.ParentId == null || s.ParentId.Equals ("")).OrderBy (s => s.Order);
		}

		public static Service[] ServicesWhichMayHaveItems ()
		{
			// Keeps services that have no subservices. Each candidate runs its own Subservices
			// query.
			return All (0, 20).ToList ().Where (s => !s.Subservices.Any ()).ToArray ();
		}
			
		#endregion
		#region IItem override

		public override string ToString ()
		{
			// The format indices put Title first even though it is the ninth argument.
			return string.Format ("[Service: Title={8}, ActionUrl={0}, CustomId={1}, Description={2}, Id={3}, Latitude={4}, Longitude={5}, ParentId={6}, Subtitle={7}, Type={9}, Order={10}, CreatedAt={11}, UpdatedAt={12}]", ActionUrl, CustomId, Description, Id, Latitude, Longitude, ParentId, Subtitle, Title, Type, Order, CreatedAt, UpdatedAt);
		}

		#endregion
		#region Geolocalizable

		[Ignore, IgnoreDataMember]
		public CVLocationCoordinate2D Coordinate { get { return new CVLocationCoordinate2D (Latitude, Longitude); } }

		#endregion

		#region Factory

		public static string GetPathOfFlagImage (string serviceId)
		{
			// The path is built from the name "service_flag_<id>.png" and checked with
			// CheckPathExists, passing "" as its second argument. The lock, unlock and background
			// helpers below follow the same pattern.
			return CVAppResourcesUtil.CheckPathExists(CVAppResourcesUtil.PathFromFileName("service_flag_" + serviceId + ".png"), "");
		}

		public static string GetPathOfLockImage (string serviceId)
		{
			return CVAppResourcesUtil.CheckPathExists(CVAppResourcesUtil.PathFromFileName("service_lock_" + serviceId + ".png"), "");
		}

		public static string GetPathOfUnlockImage (string serviceId)
		{
			return CVAppResourcesUtil.CheckPathExists(CVAppResourcesUtil.PathFromFileName("service_unlock_" + serviceId + ".png"), "");
		}

		public static string GetPathOfBackgroundImage (string serviceId)
		{
			return CVAppResourcesUtil.CheckPathExists(CVAppResourcesUtil.PathFromFileName("service_background_" + serviceId + ".png"), "");
		}

		public static List<CVImage> GetCollectionsImage (string serviceId, List<string> collections)
		{
			List<CVImage> collection = new List<CVImage>();

			// Each collection name gives a file "service_collection_<name>_<id>.png". Only paths
			// that come back non-empty are loaded from the cache, so the result can be shorter
			// than collections.
			foreach (string col in collections) {
				var cachedPath = CVAppResourcesUtil.CheckPathExists(CVAppResourcesUtil.PathFromFileName("service_collection_"+col+"_"+serviceId+".png"), "");
				if(!string.IsNullOrEmpty(cachedPath)){
					collection.Add (CVImage.FromCache(cachedPath));
				}
			}

			return collection;
		}
		#endregion
		#region Favouritable

		/// <summary>
		/// Ignore and IgnoreDataMember keep this flag out of both the table and serialization.
		/// </summary>
		[Ignore, IgnoreDataMember]
		public bool Favourited {
			get;
			set;
		}
		#endregion

		#region IRoutableService
		public ServiceType ServiceType { get { return Type; } }
		public string ServiceId { get { return Id; } }
		public string ServiceCustomId { get { return CustomId; } }
			
		/// <summary>
		/// These paths have no extension, unlike the .png helpers above.
		/// </summary>
		public string HeaderFileFormat { get { return CVAppResourcesUtil.PathFromFileName(string.Format("service_header_{0}", Id)); } }
		public string FooterFileFormat { get { return CVAppResourcesUtil.PathFromFileName(string.Format("service_footer_{0}", Id)); } }
		public string ThumbnailFileFormat { get { return CVAppResourcesUtil.PathFromFileName(string.Format("service_thumbnail_{0}", Id)); } }

		public String GetBackgroundImagePath()
		{
			// Gives the same result as GetPathOfBackgroundImage(Id).
			return CVAppResourcesUtil.CheckPathExists(CVAppResourcesUtil.PathFromFileName("service_background_" + Id + ".png"), "");
		}
		#endregion

		/// <summary>
		/// IEntity.Save forwards to the ActiveModel save and returns its result.
		/// </summary>
		bool IEntity.Save ()
		{
			return base.Save ();
		}
	}
}
