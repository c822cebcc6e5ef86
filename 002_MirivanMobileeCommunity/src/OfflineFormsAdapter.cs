/*
 * A RecyclerView adapter that lists offline form view models in OfflineFormViewHolder rows.
 * Binding hands each holder its form, and recycling tears that holder's bindings down.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using System.Collections.Generic;
using System.Linq;

namespace Mirivan.Mobile.eCommunity
{
	public class OfflineFormsAdapter : RecyclerView.Adapter
	{
		/// <summary>
		/// Held as a plain sequence; Count() and ElementAt may walk it on each call unless it is a
		/// list.
		/// </summary>
		private IEnumerable <OfflineFormViewModel> _forms;
		private Context _context;
		private LayoutInflater _inflater;

		public OfflineFormsAdapter (Context context, IEnumerable <OfflineFormViewModel> forms)
		{
			_context = context;
			_inflater = LayoutInflater.From (_context);

			_forms = forms;
		}

		#region implemented abstract members of Adapter

		public override int ItemCount {
			get {
				return _forms.Count ();
			}
		}

		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			var formVM = _forms.ElementAt(position);

			(holder as OfflineFormViewHolder).ConfigureWithViewModel (formVM);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			var view = _inflater.Inflate(Resource.Layout.adapter_offline_form, null, false);
			return new OfflineFormViewHolder (view, _context);
		}

		/// <summary>
		/// Tearing down on recycle keeps a row that has left the screen from reacting to its old
		/// form's selection or clicks.
		/// </summary>
		public override void OnViewRecycled (Java.Lang.Object holder)
		{
			var vh = holder as OfflineFormViewHolder;
			if (vh != null) {
				vh.TearDownBindings ();
			}

			base.OnViewRecycled (holder);
		}

		#endregion
	}
}
