/*
 * Obsolete contract that narrows a sequence of legacy Circuit objects to the ones that match.
 */
using System;
using System.Collections.Generic;
using Mirivan.Mobile.eCommunity.Legacy;

namespace Mirivan.Mobile.eCommunity
{
	[Obsolete]
	public interface ICircuitsFilterer
	{
		IEnumerable<Circuit> Match (IEnumerable<Circuit> circuits);
	}
}
