/*
 * Data-contract shape of a tag-list payload. Tags are read from the JSON key "totems", with
 * related actions, markers and locations in sibling lists.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{    
    [DataContract]
    public class TagsResponse
    {        
        [DataMember (Name = "totems")]
        public List<Tag> Tags { get; set; } 

        [DataMember (Name = "actions")]
        public List<GameAction> Actions { get; set; }

        [DataMember (Name = "markers")]
        public List<Marker> Markers { get; set; }  

        [DataMember (Name = "locations")]
        public List<Location> Locations { get; set; }      
    }
}
