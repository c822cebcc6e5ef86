/*
 * Shows offline forms in a list, with an empty-state message and a selection mode in the action
 * bar. OnCreate builds the adapter, hooks list and selection changes, and binds a progress dialog
 * to the view model. OnCreateView then wires the views and the empty-text visibility. While forms
 * are selected, the title shows their count and delete and send actions appear; these call the
 * view model for the current selection. Each subscription is registered with the base fragment for
 * disposal.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Content;
using System.Reactive.Linq;
using Android.Widget;
using System.Reactive;
using ReactiveUI;
using Android.Support.V7.Widget;
using System.Reactive.Subjects;
using i18nNet;
using System.IO;
using Mirivan.Mobile.Toolkit;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.eCommunity
{
	public class OfflineFormsFragment : BaseFragment
	{
		/// <summary>
		/// These are item ids for the menu items added at run time, and OnOptionsItemSelected
		/// matches on them.
		/// </summary>
		private const int MENU_ID_DELETE = 0;
		private const int MENU_ID_SEND = 1;

		RecyclerView _recyclerview;
		TextView _emptyTextview;
		OfflineFormsAdapter _adapter;

		IMenu _menu;
		/// <summary>
		/// This is true while the delete and send items are in the menu, so they are added only
		/// once per selection.
		/// </summary>
		bool _menuIsSetUp;

		public static OfflineFormsFragment NewInstance(OfflineFormsViewModel vm)
		{
			return new OfflineFormsFragment()
			{
				ViewModel = vm
			};
		}

		public OfflineFormsViewModel ViewModel
		{
			get;
			set;
		}
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			_adapter = new OfflineFormsAdapter(this.Activity, ViewModel.OfflineForms);

			// Without this, OnCreateOptionsMenu is not called, and UpdateActionBarMenu never gets
			// a menu to fill.
			this.HasOptionsMenu = true;

			this.RegisterDisposable(ViewModel.OfflineForms.Changed.Subscribe(_ => {
				CVUIThreadDispatcher.SharedDispatcher.Invoke(() => {

				_adapter.NotifyDataSetChanged();

				});
			}));

			this.RegisterDisposable(ViewModel.SelectedOfflineForms.Changed.Subscribe(_ => UpdateActionBarMenu()));

			// The helper returns several disposables. Each one is registered so that the dialog
			// bindings end with the fragment.
			CVProgressDialog.ShowProgressDialogWithProgressStatus(
				ViewModel.Progress,
				this.Activity,
				ViewModel.WhenAnyValue(vm => vm.ShowProgress)
			).ForEach(d => this.RegisterDisposable(d));

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = inflater.Inflate(Resource.Layout.fragment_offline_forms, container, false);

			_recyclerview = root.FindViewById<RecyclerView>(Resource.Id.recyclerview);
			_emptyTextview = root.FindViewById<TextView>(Resource.Id.empty_textview);

			_recyclerview.HasFixedSize = true;
			_recyclerview.SetLayoutManager(new GridLayoutManager(this.Activity, 1));
			_recyclerview.SetAdapter(_adapter);

			_emptyTextview.SetTextColor(ViewModel.EmptyTextColor.ToAndroidColor());
			_emptyTextview.Text = ViewModel.EmptyText;

			// The Where guard skips values that arrive while the text view is not yet assigned.
			this.RegisterDisposable(ViewModel.WhenAnyValue(vm => vm.ShowEmptyText)
				.Where(_ => _emptyTextview != null)
				.Subscribe(showEmptyText => {
					_emptyTextview.Visibility = showEmptyText ? ViewStates.Visible : ViewStates.Gone;
				}));

			return root;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
			// The menu is kept so that later selection changes can edit it outside this callback.
			_menu = menu;
			UpdateActionBarMenu();
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case MENU_ID_DELETE:
					ViewModel.DeleteSelectedForms();
					break;
				case MENU_ID_SEND:
					ViewModel.SendSelectedForms();
					break;
				default:
					break;
			}
			return base.OnOptionsItemSelected(item);
		}

		void UpdateActionBarMenu()
		{
			if (_menu != null) {
				var ab = ((BaseActivity)this.Activity).SupportActionBar;

				// Example: selecting a first form adds both items, and selecting a second sets the
				// title to "2" without adding them again. Clearing the selection restores the
				// title, empties the menu and resets the flag, so the items are added again next
				// time.
				if (ViewModel.SelectedOfflineForms.Count == 0) {
					ab.Title = ViewModel.Title;
					_menu.Clear();
					_menuIsSetUp = false; 
				} else {
					ab.Title = ViewModel.SelectedOfflineForms.Count.ToString();
					if (!_menuIsSetUp) {
						var deleteMenuItem = _menu.Add(0, MENU_ID_DELETE, 0, "delete".Translate());
						deleteMenuItem.SetIcon(ActionBarIcon.Create(Resource.Drawable.ic_delete_white_48dp, null));
						deleteMenuItem.SetShowAsAction(ShowAsAction.Always);
						_menuIsSetUp = true;

						var sendMenuItem = _menu.Add(0, MENU_ID_SEND, 0, "send".Translate());
						sendMenuItem.SetIcon(ActionBarIcon.Create(Resource.Drawable.ic_send_white_48dp, null));
						sendMenuItem.SetShowAsAction(ShowAsAction.Always);
					}
				}
			}
		}
	}
}
