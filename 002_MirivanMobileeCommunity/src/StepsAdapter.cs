/*
 * Feeds a ReactiveList of StepViewModels into StepViewHolder rows. The adapter binds by position
 * and tears a holder's subscriptions down when the RecyclerView recycles it.
 */
using System;
using System.Linq;

using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Content;
using ReactiveUI;

namespace Mirivan.Mobile.eCommunity
{
    public class StepsAdapter : RecyclerView.Adapter
    {
		ReactiveList<StepViewModel> _stepsVMs = null;
		Context _context = null;

		LayoutInflater _inflater;

        public StepsAdapter(Context context, ReactiveList<StepViewModel> stepsVMs)
        {
			_stepsVMs = stepsVMs;
			_context = context;
			_inflater = LayoutInflater.From(context);
        }

		public override int ItemCount
		{
			get { return _stepsVMs.Count;}
		}

		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			StepViewHolder viewHolder = (StepViewHolder) holder;
			viewHolder.ConfigureWithViewModel(_stepsVMs.ElementAt(position));
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			View itemView = _inflater.Inflate(Resource.Layout.adapter_step_element, null);
			return new StepViewHolder(itemView);
		}
		/// <summary>
		/// Without this teardown, a recycled holder would keep updating its row from the step it
		/// showed before.
		/// </summary>
		public override void OnViewRecycled(Java.Lang.Object holder)
		{
			base.OnViewRecycled(holder);
			if (holder is StepViewHolder) {
				((StepViewHolder)holder).TearDownBindings();
			}
		}
    }
}
