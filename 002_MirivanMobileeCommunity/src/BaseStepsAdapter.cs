/*
 * Base for list adapters over a list of StepViewModel that tracks which step is selected.
 * Subclasses build the row views. GetItem and GetItemId return no data, and Count needs Steps to
 * be set.
 */
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System;
using Android.Content;

namespace Mirivan.Mobile.eCommunity
{
    public abstract class BaseStepsAdapter: BaseAdapter
    {
        int selectedIndex;
        public List<StepViewModel> Steps { get; set; }
        public LayoutInflater Inflater{ get; set;}
        public Context Context {get; set;}

        public int SelectedIndex {
            get{
                return selectedIndex;
            }
            // Setting the index redraws every row so they can reflect the new selection, even when
            // the value has not changed.
            set{
                selectedIndex = value;
                NotifyDataSetChanged();
            }
        }

        public BaseStepsAdapter ()
        {
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return -1;
        }

        public override int Count {
            get {
                return Steps.Count;
            }
        }
    }
}
