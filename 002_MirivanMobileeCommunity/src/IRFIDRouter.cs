/*
 * Navigation contract for a tag, a game action, tag lists and tag details, plus filters with a
 * NavigationContext.
 */
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{
	public interface IRFIDRouter
	{
		void NavigateToTag (TagViewModel tagVM, bool animated = true);

		void NavigateToAction (GameAction action, bool animated = true);

		/// <summary>
		/// Takes raw Tag values, while the detail screen takes a TagsViewModel.
		/// </summary>
		void NavigateToTags (IEnumerable<Tag> tags, bool animated = true);

		void NavigateToTagsDetail (TagsViewModel tagsViewModel, bool animated = true);

		void NavigateToFilters (FiltersViewModel filtersVM, NavigationContext navigationContext);
	}
}
