/*
 * Shows a flat sequence of circuit summary cells in a RecyclerView. Cells flagged as section
 * headers get a section layout, and all others get a circuit layout. GetItemViewType picks the
 * type from the cell, OnCreateViewHolder inflates the matching holder, and OnBindViewHolder casts
 * the holder back to that type before configuring it with the cell. Circuit holders have their
 * bindings torn down when recycled.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public class CircuitsSummaryAdapter: RecyclerView.Adapter
    {
        IEnumerable<CircuitsSummaryCellViewModel> _cells;
        const int TYPE_SECTION = 0;
        const int TYPE_CIRCUIT = 1;
        LayoutInflater _inflater;
        Context _context;

        public CircuitsSummaryAdapter(Context context)
        {
            // Starts empty, so ItemCount is zero until SetCells is called.
            _cells = new List<CircuitsSummaryCellViewModel>();
            _inflater = LayoutInflater.From(context);
            _context = context;
        }

        /// <summary>
        /// Replaces the sequence without raising any change notification, so the RecyclerView shows
        /// the new cells only after the caller notifies it.
        /// </summary>
        public void SetCells(IEnumerable<CircuitsSummaryCellViewModel> cells){
            _cells = cells;
        }

        public override int ItemCount
        {
            get
            {
                return _cells.Count();
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The same position gives both the cell and its view type, so the holder created for
            // that type matches the cast below.
            var cell = _cells.ElementAt(position);
            var viewType = this.GetItemViewType(position);
            switch (viewType)
            {
                case TYPE_SECTION:
                    (holder as SectionViewHolder).ConfigureWithViewModel(cell);break;
                case TYPE_CIRCUIT:
                    (holder as CircuitViewHolder).ConfigureWithViewModel(cell);break;
                    
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder holder = null;
            switch (viewType)
            {
                case TYPE_SECTION:
                    holder = new SectionViewHolder(_inflater.Inflate(Resource.Layout.adapter_circuits_summary_section, parent, false));break;
                case TYPE_CIRCUIT:
                    holder = new CircuitViewHolder(_inflater.Inflate(Resource.Layout.adapter_circuits_summary_element, parent, false), _context); break;
            }

            return holder;

        }

        public override int GetItemViewType(int position)
        {
            var cell = _cells.ElementAt(position);
            var result = 0;
            if (cell.IsSectionHeader)
            {
                result = TYPE_SECTION;
            }
            else
            {
                result = TYPE_CIRCUIT;
            }
            return result;
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            base.OnViewRecycled(holder);

            if (holder is CircuitViewHolder)
            {
                ((CircuitViewHolder)holder).TearDownBindings();
            }
        }

    }
}
