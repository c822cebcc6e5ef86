/*
 * Wraps a function from a service sequence to a filtered or ordered sequence, so a filter can be
 * built once and applied with Match. Factory members build filterers from a whole-sequence
 * function, a per-item predicate or a parent id. Composite filterers chain others by calling their
 * Match inside a new matcher. Results are LINQ queries, so they run when enumerated, not when
 * Match returns.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{
	public class ServicesFilterer
	{
		public delegate IEnumerable<Service> ServicesFiltererMatcherFunc(IEnumerable<Service> services);
		private ServicesFiltererMatcherFunc _matcher;

		public ServicesFilterer (ServicesFiltererMatcherFunc matcher = null)
		{
			_matcher = matcher;
		}

		/// <summary>
		/// With no matcher or a null sequence the input comes back unchanged, so Match(null)
		/// returns null.
		/// </summary>
		public IEnumerable<Service> Match(IEnumerable<Service> services)
		{
			if (_matcher != null && services != null)
				return _matcher(services);

			return services;
		}


		public static ServicesFilterer WithMatcher(ServicesFiltererMatcherFunc matcher)
		{
			return new ServicesFilterer (matcher);
		}

		public static ServicesFilterer WithSingleMatcher(Func<Service, bool> singleMatcher)
		{
			ServicesFiltererMatcherFunc mtc = (services) => 
				{
					return services.Where(singleMatcher);
				};
			return new ServicesFilterer (mtc);
		}

		/// <summary>
		/// Keeps services whose ParentId equals serviceId by ordinal string equality, with no
		/// ordering applied.
		/// </summary>
		public static ServicesFilterer WithServiceId(string serviceId)
		{
			return WithSingleMatcher(service => service.ParentId == serviceId);
		}


		public static ServicesFilterer Default
		{
			get { return new ServicesFilterer(services => services.OrderBy(s => s.Order)); }
		}

		public static ServicesFilterer FeaturedServicesFilterer
		{
			get { return WithMatcher(services => services.Where(service => service.Featured).OrderBy(s => s.Order)); }
		}

		public static ServicesFilterer NotFeaturedServicesFilterer
		{
			get { return WithMatcher(services => services.Where(service => !service.Featured).OrderBy(s => s.Order)); }
		}

		public static ServicesFilterer TopServicesFilterer
		{
			get { return WithMatcher(services => services.Where(service => string.IsNullOrWhiteSpace(service.ParentId)).OrderBy(s => s.Order)); }
		}

		public static ServicesFilterer NotHiddenServicesFilterer
		{
			get { return WithMatcher(services => services.Where(service => !service.Hide).OrderBy(s => s.Order)); }
		}

		/// <summary>
		/// Drops hidden services first, then keeps featured services with no parent id, then sorts
		/// by Order. Each get builds a fresh chain of filterers.
		/// </summary>
		public static ServicesFilterer ServicesForHomeFilterer
		{
			get
			{
				ServicesFilterer topFeatured = FeaturedTopServicesFilterer;
				ServicesFilterer notHidden = NotHiddenServicesFilterer;

				return WithMatcher(services => topFeatured.Match(notHidden.Match(services)).OrderBy(s => s.Order));
			}
		}

		public static ServicesFilterer ServicesForMenuFilterer
		{
			get
			{
				ServicesFilterer notFeaturedTop = NotFeaturedTopServicesFilterer;
				ServicesFilterer notHidden = NotHiddenServicesFilterer;

				return WithMatcher(services => notFeaturedTop.Match(notHidden.Match(services)).OrderBy(s => s.Order));
			}
		}

		public static ServicesFilterer FeaturedTopServicesFilterer
		{
			get
			{
				ServicesFilterer featured = FeaturedServicesFilterer;
				ServicesFilterer top = TopServicesFilterer;

				return WithMatcher(services => top.Match(featured.Match(services)).OrderBy(s => s.Order));
			}
		}

		public static ServicesFilterer NotFeaturedTopServicesFilterer
		{
			get
			{
				ServicesFilterer notFeatured = NotFeaturedServicesFilterer;
				ServicesFilterer top = TopServicesFilterer;

				// Here the sort runs before the top-level filter. Where keeps input order, so the
				// output is still sorted by Order.
				return WithMatcher(services => top.Match(notFeatured.Match(services).OrderBy(s => s.Order)));
			}
		}


	}
}
