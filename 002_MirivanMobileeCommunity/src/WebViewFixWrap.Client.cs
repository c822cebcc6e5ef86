namespace Mirivan.Mobile.eCommunity
{
	public partial class WebViewFixWrap
	{
		/// <summary>
		/// Marks the clients that resize the view to wrap its content when a page finishes, as
		/// WebViewClientCustom does; WebViewFixWrap accepts no other client.
		/// </summary>
		public interface IWebViewFixWrapClient
		{
		}
	}
}
