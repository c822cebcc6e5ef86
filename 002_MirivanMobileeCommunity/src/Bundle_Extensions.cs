/*
 * Passes any object through a Bundle by registering it in the DI container under a new GUID and
 * storing only that GUID string under the key. GetExtra resolves the object by that GUID and then
 * registers null under it, so the container drops its reference.
 */
using System;
using System.Text;
using Android.OS;
using Android.Runtime;
using Mirivan.Mobile.Toolkit;
using Java.Interop;
using Java.Lang;

namespace Mirivan.Mobile.eCommunity
{
	public static class Bundle_Extensions
	{
		public static void PutExtra<T>(this Bundle self, string key, T obj) where T : class{
			var serviceId = Guid.NewGuid().ToString();
			DI.RegisterConstant(obj, typeof(T), serviceId);
			self.PutString(key, serviceId);
		}

		public static T GetExtra<T>(this Bundle self, string key) where T : class {
			string serviceId = self.GetString(key, null);
			T obj = DI.GetService<T>(serviceId);
			// reset the service to let the garbage collector release the object
			DI.RegisterConstant(null, typeof(T), serviceId);
			return obj;
		}
	}
}
