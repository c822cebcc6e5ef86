/*
 * Obsolete alias for TourClient that passes its base address straight to the base constructor.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
    [Obsolete("Use TourClient instead.")]
    public class GamesClient : TourClient
    {
        public GamesClient(string baseAddress) : base(baseAddress) {
        }
    }
}
