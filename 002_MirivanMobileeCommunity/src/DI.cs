/*
 * Thin static wrapper over Splat's global locator: GetService reads from Locator.Current, the
 * Register methods write to Locator.CurrentMutable, and an optional contract string keeps several
 * registrations of one type apart.
 */
using System;
using Splat;

namespace Mirivan.Mobile.eCommunity
{
	public static class DI
	{
		public static T GetService<T>(string contract = null)
		{
			return Splat.Locator.Current.GetService<T>(contract);
		}

		public static void Register(Func<object> factory,
		                            Type serviceType,
		                            string contract = null)
		{
			Splat.Locator.CurrentMutable.Register(factory, serviceType, contract);
		}

		public static void RegisterConstant(object o,
		                                    Type serviceType,
		                                    string contract = null)
		{
			Splat.Locator.CurrentMutable.RegisterConstant(o, serviceType, contract);
		}

		/// <summary>
		/// The factory runs on the first request and its result is reused afterwards, whereas
		/// RegisterConstant stores an object that already exists.
		/// </summary>
		public static void RegisterLazySingleton(Func<object> factory,
		                                         Type serviceType,
		                                         string contract = null)
		{
			Splat.Locator.CurrentMutable.RegisterLazySingleton(factory, serviceType, contract);
		}
	}
}
