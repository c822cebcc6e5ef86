/*
 * Data-contract shape of a circuit payload. Each list is filled from the JSON key named in its
 * DataMember, so the key strings must match the server, not the property names.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{    
    [DataContract]
    public class CircuitResponse
    {
        [DataMember (Name = "circuits")]
        public List<Circuit> Circuits { get; set; }         

        [DataMember (Name = "steps")]
        public List<Step> Steps { get; set; } 

        [DataMember (Name = "actions")]
        public List<GameAction> Actions { get; set; }

        [DataMember (Name = "locations")]
        public List<Location> Locations { get; set; }

        [DataMember (Name = "markers")]
        public List<Marker> Markers { get; set; }      

        /// <summary>
        /// Folders is read from the key "encyclopedias". Renaming the property is harmless;
        /// changing Name breaks the mapping.
        /// </summary>
        [DataMember (Name = "encyclopedias")]
        public List<EncyclopediaFolder> Folders { get; set; }
    }
}
