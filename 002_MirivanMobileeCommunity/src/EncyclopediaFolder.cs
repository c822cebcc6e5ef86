using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using ActiveRecord.Mobile;
using SQLite;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// A folder of Encyclopedia items.
    /// </summary>
    [DataContract]
    [ActiveDatabase("ActiveDatabase.ECommunity")]
    [Table("encyclopedias")]
    public class EncyclopediaFolder: ActiveModel<EncyclopediaFolder>
	{
        /// <summary>
        /// The encyclopedia folder database id.
        /// </summary>
        [PrimaryKey, DataMember(Name = "id")]
        public int Id { get; set; }

        /// <summary>
        /// The encyclopedia parent folder database id.
        /// </summary>
        [DataMember(Name = "parent_id", EmitDefaultValue = false)]
        public int? ParentId { get; set; }

        /// <summary>
        /// The encyclopedia circuit foreign key (see <see cref="Circuit.Id"/>).
        /// </summary>
        [DataMember(Name = "circuit_id", EmitDefaultValue = false)]
        public string CircuitId { get; set; }

        /// <summary>
        /// Folder name
        /// </summary>
        /// <value>The name.</value>
        [DataMember(Name = "name")]
        public String Name { get; set; }

        /// <summary>
        /// Folder order
        /// </summary>
        /// <value>The order.</value>
        [DataMember(Name = "order")]
        public Int32 Order { get; set; }

        /// <summary>
        /// Whether or not the related encyclopedia folder has been seen by the player.
        /// </summary>
        [DataMember(Name = "seen")]
        public bool Seen { get; set; }

        /// <summary>
        /// The subfolders.
        /// </summary>
        [SQLite.Ignore, IgnoreDataMember]
        public List<EncyclopediaFolder> Subfolders
        {
            get
            {
                if (_subfolders == null)
                {
                    // Loaded once and cached. Root folders have a null ParentId, so they never
                    // show up as anyone's subfolder. Changes made later are not reflected here.
                    _subfolders = EncyclopediaFolder.Where(f => f.ParentId == Id).ToList();
                }
                return _subfolders;
            }
        }

        /// <summary>
        /// The Actions of the folder.
        /// </summary>
        [SQLite.Ignore, IgnoreDataMember]
        public List<GameAction> Actions
        {
            get
            {
                if (_actions == null)
                {
                    // Cached on first access. Actions added to this folder afterwards are not seen
                    // by this instance.
                    _actions = GameAction.Where(a => a.EncyclopediaFolderId == Id).ToList();
                }
                return _actions;
            }
        }

        /// <summary>
        /// Backing caches for the lazy properties above. A null value means the data has not been
        /// loaded yet, not that the list is empty.
        /// </summary>
        List<EncyclopediaFolder> _subfolders;
        List<GameAction> _actions;
    }
}
