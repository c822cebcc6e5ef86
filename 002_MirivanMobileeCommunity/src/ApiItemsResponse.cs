/*
 * Declares the data-contract shapes of server replies about items, services and forms; each
 * property is bound by its DataMember name to a key in the serialized payload, so renaming a C#
 * property leaves the wire format unchanged, while editing a Name string breaks the mapping. The
 * full replies, ItemsResponse and ServicesResponse, carry complete object lists plus a
 * server_date. The diff replies split changes into created and updated groups that hold whole
 * objects, and a deleted group that holds only string ids under the same keys. None of the classes
 * contain logic; callers read them after deserialization.
 */
using System.Net.Http;
using Mirivan.Mobile.Toolkit;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Reply for a single item, carrying the item together with the actions that belong to it.
	/// </summary>
	[DataContract]
	public class ItemResponse
	{
		[DataMember(Name = "item")]
		public Item Item {get;set;}
		[DataMember(Name = "actions")]
		public List<GameAction> Actions {get;set;}
	}
	[DataContract]
	public class ItemsDiffResponse
	{
		[DataMember(Name = "created")]
		public ItemsDiffResponseCreated Created {get;set;}
		[DataMember(Name = "updated")]
		public ItemsDiffResponseUpdated Updated {get;set;}
		[DataMember(Name = "deleted")]
		public ItemsDiffResponseDeleted Deleted {get;set;}
		/// <summary>
		/// Only the items diff carries this flag; ServicesDiffResponse has no counterpart.
		/// </summary>
		[DataMember(Name = "delete_all")]
		public bool DeleteAll {get;set;}
		/// <summary>
		/// Kept as a raw long exactly as sent, with no conversion applied here.
		/// </summary>
		[DataMember(Name = "server_date")]
		public long ServerDate {get;set;}
	}
	/// <summary>
	/// Created and Updated have identical members, so a change to one contract usually needs the
	/// same change in the other.
	/// </summary>
	[DataContract]
	public class ItemsDiffResponseCreated
	{
		[DataMember(Name = "items")]
		public List<Item> Items {get;set;}
		[DataMember(Name = "filters")]
		public List<Filter> Filters {get;set;}
		[DataMember(Name = "actions")]
		public List<GameAction> Actions {get;set;}
	}
	[DataContract]
	public class ItemsDiffResponseUpdated
	{
		[DataMember(Name = "items")]
		public List<Item> Items {get;set;}
		[DataMember(Name = "filters")]
		public List<Filter> Filters {get;set;}
		[DataMember(Name = "actions")]
		public List<GameAction> Actions {get;set;}
	}
	[DataContract]
	public class ItemsDiffResponseDeleted
	{
		/// <summary>
		/// The key is "items" as in the created and updated groups, but here each entry is an id
		/// string rather than an Item object.
		/// </summary>
		[DataMember(Name = "items")]
		public List<string> ItemsIds {get;set;}
		[DataMember(Name = "filters")]
		public List<string> FiltersIds {get;set;}
		[DataMember(Name = "actions")]
		public List<string> ActionsIds {get;set;}
	}
	[DataContract]
	public class ItemsResponse
	{
		[DataMember(Name = "items")]
		public List<Item> Items {get;set;}
		[DataMember(Name = "filters")]
		public List<Filter> Filters {get;set;}
		[DataMember(Name = "actions")]
		public List<GameAction> Actions {get;set;}
		[DataMember(Name = "server_date")]
		public long ServerDate {get;set;}
	}
	/// <summary>
	/// Mirrors ItemsDiffResponse but adds a services list to each group and has no delete_all flag.
	/// </summary>
	[DataContract]
	public class ServicesDiffResponse
	{

		[DataMember(Name = "created")]
		public ServicesDiffResponseCreated Created {get;set;}
		[DataMember(Name = "updated")]
		public ServicesDiffResponseUpdated Updated {get;set;}
		[DataMember(Name = "deleted")]
		public ServicesDiffResponseDeleted Deleted {get;set;}
		[DataMember(Name = "server_date")]
		public long ServerDate {get;set;}

	}
	[DataContract]
	public class ServicesDiffResponseCreated
	{
		[DataMember(Name = "services")]
		public List<Service> Services {get;set;}
		[DataMember(Name = "items")]
		public List<Item> Items {get;set;}
		[DataMember(Name = "filters")]
		public List<Filter> Filters {get;set;}
		[DataMember(Name = "actions")]
		public List<GameAction> Actions {get;set;}
	}
	[DataContract]
	public class ServicesDiffResponseUpdated
	{
		[DataMember(Name = "services")]
		public List<Service> Services {get;set;}
		[DataMember(Name = "items")]
		public List<Item> Items {get;set;}
		[DataMember(Name = "filters")]
		public List<Filter> Filters {get;set;}
		[DataMember(Name = "actions")]
		public List<GameAction> Actions {get;set;}
	}
	[DataContract]
	public class ServicesDiffResponseDeleted
	{
		/// <summary>
		/// Ids only, in the same order as the other deleted groups' key layout: services, items,
		/// filters, actions.
		/// </summary>
		[DataMember(Name = "services")]
		public List<string> ServicesIds {get;set;}
		[DataMember(Name = "items")]
		public List<string> ItemsIds {get;set;}
		[DataMember(Name = "filters")]
		public List<string> FiltersIds {get;set;}
		[DataMember(Name = "actions")]
		public List<string> ActionsIds {get;set;}
	}
	[DataContract]
	public class ServicesResponse
	{
		[DataMember(Name = "services")]
		public List<Service> Services {get;set;}
		[DataMember(Name = "items")]
		public List<Item> Items {get;set;}
		[DataMember(Name = "filters")]
		public List<Filter> Filters {get;set;}
		[DataMember(Name = "actions")]
		public List<GameAction> Actions {get;set;}
		[DataMember(Name = "server_date")]
		public long ServerDate {get;set;}
	}

	/// <summary>
	/// Fields is an array rather than a List, unlike every other collection in these contracts.
	/// </summary>
	[DataContract]
	public class FormResponse
	{
		[DataMember(Name = "form")]
		public Form Form {get;set;}
		[DataMember(Name = "fields")]
		public Field[] Fields {get;set;}
	}
}
