/*
 * Models a list filter that is stored in the filters table and read from JSON. For the News and
 * Period types, BeforeSave fixes the display labels and OptionsValues supplies the matching
 * values, so a label and its value share an index. Other types use the server's Options as both
 * labels and values. OptionsAsString carries Options as JSON text because the list itself is
 * excluded from the table.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using ActiveRecord.Mobile;
using SQLite;

namespace Mirivan.Mobile.eCommunity
{
	[Table("filters")]
	[DataContract]
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	public class Filter : ActiveModel<Filter>
	{
		private List<string> _optionsValues;

		[PrimaryKey][DataMember (Name = "id")]
		public string Id { get; set; }

		[DataMember (Name = "service_id")]
		public string ServiceId {get; set; }

		[DataMember (Name = "title")]
		public string Title { get; set; }

		[DataMember (Name = "type")]
		public FilterType Type { get; set; }

		[DataMember (Name = "select_all_text")]
		public string SelectAllText { get; set; }

		[DataMember (Name = "options")]
		[Ignore]
		public List<string> Options { get; set; }

		[DataMember (Name = "selected_option_index")]
		public int? SelectedOptionIndex { get; set; }

		/// <summary>
		/// Computed once and cached in _optionsValues, so a later change to Type or Options is not
		/// reflected. Indexes pair with the BeforeSave labels: for News, index 1 is Yesterday with
		/// -1; for Period, index 0 is Custom Period with Custom.
		/// </summary>
		[Ignore]
		public List<string> OptionsValues {
			get {
				if (_optionsValues == null) {
					if (Type == FilterType.News) {
						_optionsValues = new List<string>{ "0", "-1", "-7", "-15", "-30" };
					} else if (Type == FilterType.Period) {
						_optionsValues = new List<string>{ "Custom", "0", "1", "7", "15", "30" };
					} else {
						_optionsValues = Options;
					}
				}

				return _optionsValues;
			}
		}

		[IgnoreDataMember]
		public string OptionsAsString { 
			get {
				return JsonConvert.SerializeObject (Options);
			}

			set {
				Options = JsonConvert.DeserializeObject<List<String>> (value);
			}
		}

		[DataMember (Name = "hint")]
		public string Hint { get; set; }

		public string CheckedImageFilePath { get { return CVAppResourcesUtil.PathFromFileName ("filter_checked.png"); } }
		public string UncheckedImageFilePath { get { return CVAppResourcesUtil.PathFromFileName ("filter_unchecked.png"); } }

		public override string ToString ()
		{
			return string.Format ("[Filter: Id={0}, ServiceId={1}, Title={2}, Type={3}, SelectAllText={4}, Options={5}, Hint={6}]", Id, ServiceId, Title, Type, SelectAllText, OptionsAsString, Hint);
		}

		/// <summary>
		/// Runs before each save and replaces Options for Period and News every time, discarding
		/// any options that came from JSON.
		/// </summary>
		protected override void BeforeSave() {
			base.BeforeSave ();

			if (Type == FilterType.Period) {
				// There's no options from server, so set them now!
				Options = new List<string> {
					"Custom Period",
					"Today",
					"Tomorrow",
					"In 7 days",
					"In 15 days",
					"In 30 days"
				};
			} else if (Type == FilterType.News) {
				Options = new List<string> {
					"Today",
					"Yesterday",
					"7 days ago",
					"15 days ago",
					"30 days ago",
				};
			}
		}
	}
}
