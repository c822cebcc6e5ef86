/*
 * Holds the few fields needed to route to an item: id, service id, title, subtitle and a favourite
 * flag, all set through the constructor and mutable afterwards.
 */
using Mirivan.Mobile.Toolkit;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace Mirivan.Mobile.eCommunity
{
	public class RoutableItem : IRoutableItem
	{
		/// <summary>
		/// Nothing is stored, and every call reports false.
		/// </summary>
		public bool Save() {
			return false;
		}

		public string Id {
			get;
			set;
		}

		public string Title {
			get;
			set;
		}
		public string Subtitle {
			get;
			set;
		}

                
		public string ServiceId { get; set; }



		public bool Favourited {
			get;
			set;
		}
	
		public RoutableItem(string id = null,
			string serviceId = null,
			string title = null,
			string subtitle = null,
			bool favourited = false)
		{
			Id = id;
			ServiceId = serviceId;

			Title = title;
			Subtitle = subtitle;
			Favourited = favourited;
		}
	
	}
}
