/*
 * Wraps ReactiveList.AddRange with compiler warning 618 suppressed, so callers don't get
 * obsolete-member warnings. The three overloads let List, ReactiveList and other IEnumerable
 * arguments all bind to a wrapper.
 */
using System.Collections.Generic;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    public static class ReactiveList_Extensions
    {
        public static void AddRangeWP<T>(this ReactiveList<T> list, List<T> toAdd)
        {
            #pragma warning disable 618
            list.AddRange(toAdd);
            #pragma warning restore 618
        }

        public static void AddRangeWP<T>(this ReactiveList<T> list, ReactiveList<T> toAdd)
        {
            #pragma warning disable 618
            list.AddRange(toAdd);
            #pragma warning restore 618
        }

        public static void AddRangeWP<T>(this ReactiveList<T> list, IEnumerable<T> toAdd)
        {
            #pragma warning disable 618
            list.AddRange(toAdd);
            #pragma warning restore 618
        }
    }
}
