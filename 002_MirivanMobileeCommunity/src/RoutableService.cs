using Mirivan.Mobile.Toolkit;
using Newtonsoft.Json;
using System.Security.Cryptography;
using Mirivan.Mobile.eCommunity;
using Splat;
using ActiveRecord.Mobile;

namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// A "fake" service which only contains enough information to navigate it to a service want with
	/// all that it does and support
	/// Used for example in base service view model that is really common to
	/// Item View Model who does not have a service but servicecustomId
	/// and service view model. While this view model has a real service.
	/// 
	/// if the action url does not contain enough informations to create a real service view model, we create a fake service.
	/// </summary>
	public class RoutableService : IRoutableService
	{
		public ServiceType ServiceType {
			get;
			set;
		}

		public string ServiceId { get; set; }
		public string ServiceCustomId { get; set; }
		public string ActionUrl { get; set; }

		/// <summary>
		/// Looked up in the local store on each read; false when ServiceId has no stored service.
		/// </summary>
		public bool Featured {
			get {
				var service = ActiveModel<Service>.Find(ServiceId);
				return service != null && service.Featured;
			}
		}

		/// <param name="serviceCustomId">This is the 'customId' of a service</param>
		public RoutableService(ServiceType serviceType = ServiceType.Default, string serviceId = null, string serviceCustomId = null, string actionUrl = null)
		{	
			ActionUrl = actionUrl;
			this.ServiceType = serviceType;
			ServiceId = serviceId;
			ServiceCustomId = serviceCustomId;
		}
	}
}
