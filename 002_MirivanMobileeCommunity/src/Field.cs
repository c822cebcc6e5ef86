/*
 * Describes one input field of a form, both as a row of the form_fields table and as a JSON object
 * whose keys come from the DataMember names. A field belongs to its form through FormId. The
 * options array cannot be stored as a column, so it is persisted through OptionsAsString as JSON
 * text.
 */
using System;
using SQLite;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using System.Runtime.Serialization;

namespace Mirivan.Mobile.eCommunity
{
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	[Table("form_fields")]
	[DataContract]
	public class Field : ActiveRecord.Mobile.ActiveModel<Field>
	{
		[PrimaryKey]
		[DataMember(Name = "id")]
		public string Id { get; set; }
		[DataMember(Name = "form_id")]
		public string FormId { get; set; }
		[DataMember(Name = "title")]
		public string Title { get; set; }
		[DataMember(Name = "help_text")]
		public string HelpText{ get; set; } 
		[DataMember(Name = "required")]
		public bool Required{ get; set; } 
		[DataMember(Name = "type")]
		public FieldType Type{ get; set; } 
		[DataMember(Name = "placeholder")]
		public string Placeholder{ get; set; } 
		[DataMember(Name = "validation_rule")]
		public string ValidationRule{ get; set; } 
		[DataMember(Name = "keyboard_type")]
		public KeyboardType KeyboardType{ get; set; }
		[DataMember(Name = "validation_error_message")]
		public string ValidationErrorMessage{ get; set; } 
		/// <summary>
		/// Ignore keeps the array out of the table, while the DataMember name still lets it be read
		/// from JSON. The private setter means outside code cannot assign it; inside the class only
		/// OptionsAsString does.
		/// </summary>
		[DataMember(Name = "options")]
		[Ignore]
		public string[] Options{ get; private set; }
		/// <summary>
		/// This is the stored column for Options. The getter writes the array as JSON text, e.g.
		/// {"a","b"} becomes ["a","b"], and a null array becomes "null". The setter parses that
		/// text back into the array.
		/// </summary>
		[IgnoreDataMember]
		public string OptionsAsString{
			get{ return Newtonsoft.Json.JsonConvert.SerializeObject(Options); }
			set{ Options = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(value); }
		}
		[DataMember(Name = "minimum_date")]
		public DateTime? MinimumDate{ get; set; } 
		[DataMember(Name = "maximum_date")]
		public DateTime? MaximumDate{ get; set; } 
		[DataMember(Name = "default_date")]
		public DateTime? DefaultDate{ get; set; } 
		[DataMember(Name = "image")]
		public string ImageUrl{ get; set; }
	}
}
