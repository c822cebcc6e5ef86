/*
 * Contract for objects that carry a readable and writable Favourited flag.
 */
using ActiveRecord.Mobile;
using Newtonsoft.Json;

namespace Mirivan.Mobile.eCommunity
{
    public interface Favouritable
    {
        bool Favourited { get; set; }
    }
}
