/*
 * Shows each action of an ActionCategoryViewModel in a RecyclerView, one ActionViewHolder per
 * action, inflated from the step action element layout. Binding hands each holder its
 * ActionViewModel. Recycling tears the holder's bindings down, so it stops reacting to the action
 * it showed before.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System.Linq;

namespace Mirivan.Mobile.eCommunity
{
    public class ActionCategoryAdapter: RecyclerView.Adapter
    {
        ActionCategoryViewModel _viewmodel;
        LayoutInflater _inflater;

        public ActionCategoryAdapter(Context context, ActionCategoryViewModel vm)
        {
            this._viewmodel = vm;
            this._inflater = LayoutInflater.From(context);
        }

        public override int ItemCount
        {
            get
            {
                return _viewmodel.Actions.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // ElementAt walks the Actions collection up to the index. The cast always yields an
            // ActionViewHolder because OnCreateViewHolder makes no other kind.
            var vm = _viewmodel.Actions.ElementAt (position);
            var vh = holder as ActionViewHolder;
            vh.ConfigureWithViewModel (vm);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new ActionViewHolder(_inflater.Inflate(Resource.Layout.adapter_step_action_element, parent, false));
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            base.OnViewRecycled(holder);
            var vh = holder as ActionViewHolder;
            vh.TearDownBindings();
        }
    }
}
