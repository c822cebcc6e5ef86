/*
 * Holds one calendar row's views, looked up once when the holder is created, and fills them from
 * an ItemViewModel on each bind. Text comes from the view model's title and subtitle and from the
 * Ext-backed extension getters, and two logos are loaded from URLs.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using Mirivan.Mobile.eCommunity;
using Mirivan.Mobile.Toolkit;

namespace BrilaNex
{
	public class ViewHolder : RecyclerView.ViewHolder
	{
		private TextView _journeeTextView;
		private TextView _teamIntTextView;
		private TextView _teamExtTextView;
		private TextView _scoreTextView;
		private TextView _textTextView;
		private ImageView _logoIntImageView;
		private ImageView _logoExtImageView;

		public ViewHolder (Android.Views.View itemView) : base (itemView)
		{
			_journeeTextView = itemView.FindViewById<TextView> (Resource.Id.journeeTextView);
			_teamIntTextView = itemView.FindViewById<TextView> (Resource.Id.teamIntTextView);
			_teamExtTextView = itemView.FindViewById<TextView> (Resource.Id.teamExtTextView);
			_scoreTextView = itemView.FindViewById<TextView> (Resource.Id.scoreTextView);
			_textTextView = itemView.FindViewById<TextView> (Resource.Id.textTextView);
			_logoIntImageView = itemView.FindViewById<ImageView> (Resource.Id.logoIntImageView);
			_logoExtImageView = itemView.FindViewById<ImageView> (Resource.Id.logoExtImageView);
		}

		/// <summary>
		/// Called by CalendarItemsAdapter on each bind. A missing Ext key shows as an empty string,
		/// and every text view is set each time, so a recycled row never keeps the previous match's
		/// team or score text.
		/// </summary>
		public void ConfigureViewViewModel (ItemViewModel vm)
		{
			_journeeTextView.Text = vm.Title;
			_teamIntTextView.Text = vm.GetEquipeInt ();
			_teamExtTextView.Text = vm.GetEquipeExt ();
			_scoreTextView.Text = vm.GetScore ();
			_textTextView.Text = vm.Subtitle;
			ImageViewTool.SetImageWithUrl (vm.GetUrlLogoInt(), _logoIntImageView, null);
			ImageViewTool.SetImageWithUrl (vm.GetUrlLogoExt(), _logoExtImageView, null);
		}	

	}
}
