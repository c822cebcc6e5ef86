/*
 * Holds a circuit author's name and email, stored as a row of the authors table and exchanged as a
 * data contract, so one instance can be saved locally and read from serialized data.
 */
using System;
using SQLite;
using System.Runtime.Serialization;
using ActiveRecord.Mobile;

namespace Mirivan.Mobile.eCommunity
{
    /// <summary>
    /// Represents a circuit author
    /// </summary>
    [DataContract]
    [ActiveDatabase("ActiveDatabase.ECommunity")]
    [Table("authors")]
    public class Author: ActiveModel<Author>
    {
        public Author()
        {
            
        }
        /// <summary>
        /// Only members marked DataMember are serialized, and this one uses the lowercase key name.
        /// </summary>
        [DataMember(Name = "name")]
        public String Name { get; set; }

        [DataMember(Name = "email")]
        public String Email { get; set; }

        public override string ToString()
        {
            return String.Format("[Action: Name={0}, Email={1}]", Name, Email);
        }
    }
}
