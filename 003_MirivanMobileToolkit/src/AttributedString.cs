/*
 * Pairs a string with a list of bold attributes, each tied to a range. AddAttributes puts each new
 * entry at the front of the list. AttributesAtIndex takes the first entry whose range contains the
 * index, so it answers with the most recently added one. Entries are copied going in and coming
 * out, so callers cannot change the stored attributes. Equals and GetHashCode compare the text and
 * the entries in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Style;

namespace Mirivan.Mobile.Toolkit
{
	public class AttributedString
	{
		private String _internalString;

		private List<RangedStringAttributes> _attributes;

		public AttributedString (String str, StringAttributes attributes = null)
		{
			_attributes = new List<RangedStringAttributes> ();
			_internalString = str;
            if (_internalString != null && attributes != null)
            {
                // Skipped when the string or the attributes are null; a null string then leaves
                // the list empty and ToString returns null.
                AddAttributes(attributes, _internalString.Range());
			}
		}

		public StringAttributes AttributesAtIndex (int index)
		{
			// Returns null when no stored range contains the index, for example an index past
			// every added range.
			var rangedAttributes = _attributes.FirstOrDefault (attributes => attributes.Range.ContainsLocation (index));
			if (rangedAttributes != null && rangedAttributes.Attributes != null) {
				return rangedAttributes.Attributes.Copy ();
			}
			return null;
		}

		public void AddAttributes (StringAttributes attributes, CVRange range)
		{
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            var newRangedAttributes = new RangedStringAttributes() { Attributes = attributes.Copy (), Range = range };
			// Inserting at index 0 lets later additions shadow earlier ones where ranges overlap:
			// add bold over a range, then non-bold over part of it, and indexes in that part read
			// non-bold.
			_attributes.Insert (0, newRangedAttributes);
		}

		public IEnumerable <Tuple<StringAttributes, CVRange>> GetAttributes ()
		{
			return _attributes.Select (attributes => Tuple.Create (attributes.Attributes.Copy(), attributes.Range));
		}

        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            if ((object)this == obj)
            {
                return true;
            }
            // Requires the exact type, so a subclass instance is never equal even with the same
            // content.
            if (obj.GetType() != typeof(AttributedString))
            {
                return false;
            }
            AttributedString other = (AttributedString)obj;

            // Entries are paired in list order, so the same ranges added in a different order make
            // two objects unequal; only Bold and Range are compared.
            return _internalString == other._internalString
            && _attributes.Count == other._attributes.Count
            && _attributes.Zip(other._attributes, (a, b) => a.Attributes.Bold == b.Attributes.Bold && a.Range.Equals(b.Range)).All(same => same);
        }

        public override int GetHashCode()
        {
            // Equal objects share the same text and entry count, so XOR-ing the text hash with the
            // count agrees with Equals.
            return (_internalString != null ? _internalString.GetHashCode() : 0) 
                ^ (_attributes != null ? _attributes.Count : 0);
        }

        public override string ToString()
        {
            return _internalString;
        }

        internal class RangedStringAttributes
        {
            public StringAttributes Attributes {get; set;}
            public CVRange Range { get; set; }

            public RangedStringAttributes()
            {
            }
        }
	}

    public class StringAttributes
    {
        public bool Bold { get; set; }

        public StringAttributes Copy()
        {
            return new StringAttributes() { Bold = Bold };
        }
    }
}
