/*
 * Abstract recycler adapter base for favourites: subclasses supply the cells, while this base
 * takes the row count from Favourites and turns a click at a position into a run of
 * SelectItemAtPositionCommand with that position.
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
    public abstract class BaseFavouritesAdapter : CVRecyclerAdapter
    {
        public List<ProximityElement<FavouriteViewModel>> Favourites { get; set; }

        public LayoutInflater Inflater { get; set; }

        public Context Context { get; set; }

        public int CellHeight { get; set; }

        public ICommand SelectItemAtPositionCommand { get; set; }

        public BaseFavouritesAdapter() : base() {
        }

        public override void OnItemClick(int position)
        {
            // The command gets the row position, not the favourite, and must be set before the
            // first click since it is called without a null check.
            SelectItemAtPositionCommand.Execute(position);
        }

        public override int GetItemCount()
        {
            return Favourites.Count;
        }
    }
}
