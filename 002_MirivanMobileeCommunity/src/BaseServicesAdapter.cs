/*
 * Abstract recycler adapter base for service lists: subclasses bind the cells from Services, this
 * base counts them and hands each clicked position to SelectServiceAtPositionCommand.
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
using Android.App;

namespace Mirivan.Mobile.eCommunity
{
    public abstract class BaseServicesAdapter : CVRecyclerAdapter
    {
        public List<ServiceViewModel> Services { get; set; }

        public LayoutInflater Inflater { get; set; }

        public Activity Context { get; set; }

        public ICommand SelectServiceAtPositionCommand { get; set; }

        public bool HasBackgroundImageAndIsModeList { get; set; }

        public BaseServicesAdapter()
            : base() {
        }

        public override int GetItemCount()
        {
            // A null list counts as empty, so the adapter can be attached before Services is
            // assigned.
            if (Services == null)
            {
                return 0;
            }

            return Services.Count;
        }

        public override void OnItemClick(int position)
        {
            // Passes the position rather than the service; the command must already be set when a
            // row is clicked.
            SelectServiceAtPositionCommand.Execute(position);
        }
    }
}
