/*
 * Binds a form drop-down field to a Spinner. Each bind builds an adapter over the view model's
 * options and selects the stored option. It then forwards every selection, as an index, to the
 * view model's SelectOptionAtIndex command.
 */
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using Android.Content;

namespace Mirivan.Mobile.eCommunity
{
	public class FieldDropDownListViewHolder : FieldViewHolder
	{
		private FormFieldDropDownListEntryViewModel _viewmodel;
		private Spinner _spinner;
		private ArrayAdapter <string> _adapter;
		private Context _context;

		public FieldDropDownListViewHolder (View baseView, Spinner fieldView, Context context) : base (baseView, fieldView)
		{
			_context = context;
			_spinner = fieldView;
		}

		public void ConfigureSpinnerWithViewModel (FormFieldDropDownListEntryViewModel viewmodel)
		{
			_viewmodel = viewmodel;
			this.ConfigureViewWithViewModel (viewmodel);

			// A new adapter is built on each bind, so a recycled spinner lists only the current
			// field's options.
			_adapter = new ArrayAdapter <string>(_context, Resource.Layout.adapter_simple_spinner, viewmodel.Options);

			_adapter.SetDropDownViewResource (Resource.Layout.adapter_simple_spinner);
			_spinner.Adapter = _adapter;

			// Attached before SetSelection, so the initial selection also runs
			// SelectOptionAtIndex; the handler of an earlier bind is removed first.
			_spinner.ItemSelected -= _spinner_ItemSelected;
			_spinner.ItemSelected += _spinner_ItemSelected;
			// The position is the index of SelectedOption within Options; for options A, B, C with
			// B selected, this selects 1.
			_spinner.SetSelection (_viewmodel.Options.ToList ().IndexOf (_viewmodel.SelectedOption));
		}

		/// <summary>
		/// e.Position indexes the same Options sequence the adapter was built from.
		/// </summary>
		void _spinner_ItemSelected (object sender, AdapterView.ItemSelectedEventArgs e)
		{
			_viewmodel.SelectOptionAtIndex.Execute (e.Position);
		}
	}
}
