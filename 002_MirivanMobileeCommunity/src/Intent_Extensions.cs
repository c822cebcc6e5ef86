/*
 * Passes objects through an Intent by registering them in the DI container under a new GUID and
 * putting only the GUID string in the extras. GetExtra resolves the object and then registers null
 * under that GUID, so the container drops its reference. ExtrasToString writes every extra, then
 * the data string, action, package and scheme, one per line.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Mirivan.Mobile.Toolkit;
using System.Text;

namespace Mirivan.Mobile.eCommunity
{
	public static class Intent_Extensions
	{
		public static void PutExtra<T>(this Intent self, string key, T obj) where T : class
		{
			var serviceId = Guid.NewGuid().ToString();
			DI.RegisterConstant(obj, typeof(T), serviceId);
			self.PutExtra(key, serviceId);
		}

		public static T GetExtra<T>(this Intent self, string key) where T : class
		{
			string serviceId = self.GetStringExtra(key);
			T obj = DI.GetService<T>(serviceId);
			// reset the service to let the garbage collector release the object
			DI.RegisterConstant(null, typeof(T), serviceId);
			return obj;
		}

		public static string ExtrasToString(this Intent self)
		{
			StringBuilder sb = new StringBuilder();
			if (self.Extras != null)
			{
				foreach (String key in self.Extras.KeySet())
				{
					// Each value is written through its ToString form.
					sb.AppendLine(String.Format("{0} : {1}", key, self.Extras.Get(key)));
				}
			}
			sb.AppendLine(String.Format("DataString : {0}", self.DataString));
			sb.AppendLine(String.Format("Action : {0}", self.Action));
			sb.AppendLine(String.Format("Package : {0}", self.Package));
			sb.AppendLine(String.Format("Scheme : {0}", self.Scheme));
			return sb.ToString();

		}
	}
}
