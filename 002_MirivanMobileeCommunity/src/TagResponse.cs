/*
 * Data-contract shape of a single-tag payload: the tag under key "tag", plus the actions and
 * markers delivered with it.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{
    [DataContract]
    public class TagResponse
    {
        [DataMember (Name = "tag")]
        public Tag Tag { get; set; }

        [DataMember (Name = "actions")]
        public List<GameAction> Actions { get; set; }

        [DataMember (Name = "markers")]
        public List<Marker> Markers { get; set; }
    }
}
