/*
 * Defines the filter attributes attached to items, the criteria a user selects, and a string codec
 * that packs an item's attributes into one string and back. Each value is written as filter id,
 * IdSeparator, value, CriterionEndMarket. Values of one attribute are joined with ValuesSeparator
 * and attributes with AttributesSeparator. Decoding splits in the reverse order: attributes, then
 * values, then each value at IdSeparator. A decoded attribute takes its filter id from its first
 * value only.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
	[DataContract]
	public class FilterAttribute
	{
		[DataMember(Name = "filter_id")]
		public string FilterId { get; set; }

		[DataMember(Name = "values")]
		public String[] Values { get; set; }

		public FilterAttribute()
		{
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (this == obj)
			{
				return true;
			}
			// Exact type comparison, so an instance of a derived type never equals a
			// FilterAttribute.
			if (obj.GetType() != typeof(FilterAttribute))
			{
				return false;
			}

			FilterAttribute otherFilterAttribute = (FilterAttribute)obj;

			// Reference equality covers both arrays being null or the same array; otherwise both
			// must be non-null and equal element by element in order, so {"a","b"} differs from
			// {"b","a"}.
			var valuesAreEqual = Values == otherFilterAttribute.Values;
			if (!valuesAreEqual) 
			{
				if (Values != null) 
				{
					valuesAreEqual = otherFilterAttribute.Values != null && Values.SequenceEqual (otherFilterAttribute.Values);
				} 
				else {
					valuesAreEqual = otherFilterAttribute.Values == null;
				}
			}
			return (FilterId == otherFilterAttribute.FilterId &&  valuesAreEqual);
		}

		public override int GetHashCode()
		{
			// Values is hashed by its contents, in order, as Equals compares them.
			return unchecked((FilterId != null? FilterId.GetHashCode() : 0) ^ (Values != null? Values.Aggregate(17, (h, v) => h * 31 + (v != null ? v.GetHashCode() : 0)):0));
		}

		public override string ToString()
		{
			return string.Format("[FilterAttribute: FilterId={0}, Values={1}]", FilterId, String.Join(", ", Values));
		}
	}

	public class FilterCriterion
	{
		public string 	FilterId 			{ get; set; }
		public string 	SelectedOption 		{ get; set; }
		public string	SelectedOptionValue { get; set; }

		public bool 	IsMultichoice 		{ get; set; }
		public FilterType FilterType		{ get; set; }

		public DateTime 	BeginDate 		{ get; set; }
		public DateTime 	EndDate 		{ get; set; }

		public FilterCriterion(string filterId = "", string selectedOption = "", bool isMultichoice = false, string selectedOptionValue = "")
		{
			this.FilterId = filterId;
			this.SelectedOption = selectedOption;
			this.IsMultichoice = isMultichoice;
			// The filter type follows the flag: true gives MultiChoice, false gives SingleChoice.
			this.FilterType = isMultichoice == true ? FilterType.MultiChoice : FilterType.SingleChoice;
			this.SelectedOptionValue = selectedOptionValue;
		}

		/// <summary>
		/// A period criterion; IsMultichoice stays false.
		/// </summary>
		public FilterCriterion(string filterId, string selectedOption, bool isPeriod, DateTime beginDate, DateTime endDate)
		{
			this.FilterId = filterId;
			this.SelectedOption = selectedOption;
			this.BeginDate = beginDate;
			this.EndDate = endDate;
			this.FilterType = FilterType.Period;
			this.SelectedOptionValue = "";
		}



		public override string ToString()
		{
			return string.Format("[FilterCriterion: FilterId={0}, SelectedOption={1}, IsMultichoice={2}, FilterType={3}]", FilterId, SelectedOption, IsMultichoice, FilterType);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (this == obj)
			{
				return true;
			}
			if (obj.GetType() != typeof(FilterCriterion))
			{
				return false;
			}

			FilterCriterion otherCriterion = (FilterCriterion)obj;

			// Only FilterId and SelectedOption take part; dates, type and option value are
			// ignored, and GetHashCode hashes the same two fields so equal criteria hash alike.
			return (FilterId == otherCriterion.FilterId && SelectedOption == otherCriterion.SelectedOption);
		}

		public override int GetHashCode()
		{
			return (FilterId != null? FilterId.GetHashCode() : 0) ^ (SelectedOption != null? SelectedOption.GetHashCode():0);
		}
	}

	public static class FilterUtil
	{
		/// <summary>
		/// Each separator is a single character, and Split uses ToCharArray on it. A filter id or
		/// value must not contain any of them, or decoding splits it at that character.
		/// </summary>
		private static string ValuesSeparator = "†";
		private static string IdSeparator = "¬";
		private static string AttributesSeparator = "‡";
		private static string CriterionEndMarket = "“";

		//Just instantiate criterias
		public static FilterCriterion[] FilterToCriteria(Filter filter)
		{
			if (filter == null) 
			{
				throw new ArgumentNullException ("filter");
			}

			// No options gives null rather than an empty array.
			if (filter.Options == null) {
				return null;
			}

			// One criterion per option; the option at index i takes OptionsValues[i], so
			// OptionsValues must be at least as long as Options.
			return filter.Options.Select((o,index) => new FilterCriterion() { 
				FilterId = filter.Id, 
				SelectedOption = o, 
				IsMultichoice = (filter.Type == FilterType.MultiChoice),
				FilterType = filter.Type,
				SelectedOptionValue = filter.OptionsValues[index]
				}).ToArray();
		}

		public static string EncodeFilterCriterion (FilterCriterion criterion)
		{
			// Produces the same text EncodeAttribute gives for one value of a FilterAttribute with
			// that id.
			return EncodeAttribute (criterion.FilterId, criterion.SelectedOption);
		}

		public static string EncodeFilterAttribute (FilterAttribute filterAttribute)
		{
			// Example: FilterId "color" with Values {"red","blue"} encodes to
			// "color¬red“†color¬blue“".
			var encodedAttributes = filterAttribute.Values.Select (val => {
				return EncodeAttribute (filterAttribute.FilterId, val);
			}
			);

			return String.Join (ValuesSeparator, encodedAttributes);
		}

		public static FilterAttribute DecodeFilterAttribute(string encodedFilterAttribute)
		{
			// Empty entries are dropped, so an empty string yields no values and the method
			// returns null.
			string[] encodedValues = ExtractEncodedValues(encodedFilterAttribute);

			if( encodedValues.Length == 0)
			{
				return null;
			}

			string[] attributeValues = DecodeValues (encodedValues);
			string attributeFilterId = DecodeFilterId (encodedValues [0]);

			FilterAttribute ret = new FilterAttribute ();
			ret.FilterId = attributeFilterId;
			ret.Values = attributeValues;

			return ret;
		}

		public static string EncodedFilterAttributesForItem(Item item)
		{
			if (item == null) 
			{
				throw new ArgumentException ("item");
			}

			if (item.FilterAttributes == null) {
				return null;
			}
			return String.Join (AttributesSeparator, 
				item.FilterAttributes.Select (fa => {
				return EncodeFilterAttribute (fa);
			}
				)
			);
		}

		public static FilterAttribute[] DecodedFilterAttributesForItem(Item item)
		{
			if (item == null) 
			{
				throw new ArgumentException ("item");
			}

			if (string.IsNullOrEmpty (item.EncodedFilterAttributes)) {
				return null;
			}

			// Each attribute chunk is decoded separately; chunks with no values decode to null and
			// WhereNotNull removes them.
			return item.EncodedFilterAttributes.Split(AttributesSeparator.ToCharArray()).Select(encodedFA =>{
				return FilterUtil.DecodeFilterAttribute(encodedFA);
			}).WhereNotNull().ToArray();
		}

		private static String EncodeAttribute(string filterId, string value)
		{
			return String.Format(@"{0}{1}{2}{3}", filterId, IdSeparator, value, CriterionEndMarket);
		}

		private static String[] DecodeValues(String[] encodedAttributes)
		{
			var values = encodedAttributes.Select (val => {
				return DecodeValue(val);
			}).ToArray ();

			return values;
		}

		private static String DecodeValue(String encodedAttribute)
		{
			// Takes the text after the first IdSeparator, up to any next one, and strips the end
			// marker: "color¬red“" gives "red".
			return encodedAttribute.Split (IdSeparator.ToCharArray ())[1].Replace (CriterionEndMarket,"");
		}

		private static String DecodeFilterId(string encodedAttribute)
		{
			return encodedAttribute.Split (IdSeparator.ToCharArray ()) [0];
		}

		private static string[] ExtractEncodedValues(string encodedFilterAttribute)
		{
			return encodedFilterAttribute.Split (ValuesSeparator.ToCharArray (), StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
