/*
 * Supplies the colour streams for an action's category. The highlighted background is derived from
 * the background stream rather than being set separately, so it follows every background change.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Mirivan.Mobile.Toolkit;
using i18nNet;
using ActiveRecord.Mobile;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionDesignViewModel
	{
		public IObservable<CVColor> ActionCategoryTextColorObs { get; set; }

		public IObservable<CVColor> ActionCategoryBackgroundColorObs { get; set; }

		public IObservable<CVColor> ActionCategoryBackgroundHighlightedColorObs {
			get {
				// Null colours are dropped before the map, and each remaining colour is emitted
				// again at 75% alpha, so a red background becomes the same red at 0.75 opacity.
				return ActionCategoryBackgroundColorObs.WhereNotNull ().Select (color => {
					if(color == null)
						return null;

					return color.ColorWithAlpha (0.75f);
				});
			}
		}
	}
}
