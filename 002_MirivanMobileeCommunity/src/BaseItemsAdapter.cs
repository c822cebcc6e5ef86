/*
 * Abstract recycler adapter base for item lists: subclasses build the cells from Items and
 * ItemsVM, while this base reports the row count and forwards each clicked position to
 * SelectItemAtPositionCommand.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.Toolkit;
using ReactiveUI;
using System.Windows.Input;

namespace Mirivan.Mobile.eCommunity
{
    public abstract class BaseItemsAdapter : CVRecyclerAdapter
    {
        public List<ProximityElement<ItemViewModel>> Items { get; set; }

        public LayoutInflater Inflater { get; set; }

        public Context Context { get; set; }

        public ItemsViewModel ItemsVM { get; set; }

        public int CellHeight { get; set; }

        public ICommand SelectItemAtPositionCommand { get; set; }

        public BaseItemsAdapter() : base() {
        }

        public override int GetItemCount()
        {
            // Items must be assigned before the list asks for its size; a null list is not guarded
            // here.
            return Items.Count;
        }

        public override void OnItemClick(int position)
        {
            // The position, not the item, is the command parameter.
            SelectItemAtPositionCommand.Execute(position);
        }
    }
}
