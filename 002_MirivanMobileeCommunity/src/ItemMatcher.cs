/*
 * Filters items by filter criteria. Criteria are grouped by FilterId, and an item must pass every
 * group. Inside a group, the kind of criteria picks the rule: multichoice, then single choice,
 * then period, then news. Matching compares encoded criteria from FilterUtil with each item's
 * EncodedFilterAttributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirivan.Mobile.eCommunity{
	public static class ItemMatcher {
		public static IEnumerable<T> CollectionMatchingFilterCriteria<T> (IEnumerable<T> items, IEnumerable<FilterCriterion> criteria) where T : IItemMatcherItem
		{
			// Null or empty criteria return items unchanged, even when items is null.
			if((criteria == null) || (criteria.Count() == 0))
				return items;

			if(items == null)
				return null;

			var criteriaGroups = criteria.GroupBy (criterion => criterion.FilterId);

			foreach (var group in criteriaGroups) {
				var multichoiceCriteria = group.Where (f => f.IsMultichoice).ToList ();
				var singleChoiceCriteria = group.Where (f => f.FilterType == FilterType.SingleChoice).ToList ();
				var periodCriteria = group.Where (f => f.FilterType == FilterType.Period).ToList ();
				var newsCriteria = group.Where (f => f.FilterType == FilterType.News).ToList ();

				// Multichoice matching is a union: items matching any criterion in the group stay,
				// without duplicates. With criteria A and B, an item tagged only B is kept.
				if(multichoiceCriteria.Count > 0) {
					// Match any criterion
					items = multichoiceCriteria.SelectMany (c => CollectionMatchingFilterCriterion (items, c).Distinct ()).Distinct ().ToList ();
				} else if(singleChoiceCriteria.Count > 0) {
					// Match all criteria
					var encodedSingleChoiceCriteria = singleChoiceCriteria.Select (f => FilterUtil.EncodeFilterCriterion(f)).ToList ();

					// Single choice requires every encoded criterion to appear in the item's
					// attributes. With two criteria, an item holding just one of them is dropped.
					List<T> matchingItems = items.Where(item => item.GetItem().EncodedFilterAttributes != null &&
						encodedSingleChoiceCriteria.Count(f => item.GetItem().EncodedFilterAttributes.Contains(f)) == encodedSingleChoiceCriteria.Count).ToList();

					items = items.Where(i => matchingItems.Contains(i));
				} else if(periodCriteria.Count > 0) {
					// Only the first period or news criterion of a group is applied.
					items = items.Where (item => Item.MatchingPeriodCriterion(item.GetItem(), periodCriteria.First ()));
				} else if(newsCriteria.Count > 0) {
					items = items.Where (item => Item.MatchingNewsCriterion(item.GetItem(), newsCriteria.First ()));
				}
			}

			return items;
		}

		public static IEnumerable<T> CollectionMatchingFilterCriterion<T> (IEnumerable<T> items, FilterCriterion criterion) where T : IItemMatcherItem
		{
			if(criterion == null)
				return items;

			if(items == null)
				return items;

			var encodedCriterion = FilterUtil.EncodeFilterCriterion (criterion);

			// Items whose encoded attributes are null never match.
			return items.Where (i => i.GetItem().EncodedFilterAttributes != null && 
				i.GetItem().EncodedFilterAttributes.Contains (encodedCriterion));
		}
	}
}
