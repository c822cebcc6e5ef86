/*
 * Makes a WebView shrink to its content height after each page load and ignore size changes once
 * its height has dropped. Every constructor installs an inner client that resets the height to
 * WrapContent. SetWebViewClient requires any replacement client to implement IWebViewFixWrapClient
 * so that it can do the same.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Util;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{

	public partial class WebViewFixWrap : WebView
	{

		public WebViewFixWrap(Context context) : base(context)
        {
            Initialize();
        }

        public WebViewFixWrap(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public WebViewFixWrap(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

		private void Initialize()
		{
			SetWebViewClient (new WebViewClientCustom ());
		}

		public override void SetWebViewClient (WebViewClient client)
		{
			base.SetWebViewClient (client);

			if(!(client is IWebViewFixWrapClient))
			{
				throw new Exception("WebViewFixWrap requires a IWebViewFixWrapClient, to make sure to implement the same logic in your client.");
			}
		}

		bool stopResize;
		protected override void OnSizeChanged (int w, int h, int oldw, int oldh)
		{
			if(!stopResize)
			{
				base.OnSizeChanged (w, h, oldw, oldh);
			}

			// The shrinking change has already reached the base handler above, for example 800 to
			// 600 px; from then on the flag stays set and every later size change skips the base
			// handler.
			if(h < oldh)
			{
				stopResize = true;
			}
		}


		class WebViewClientCustom : WebViewClient, IWebViewFixWrapClient
		{
			public override void OnPageFinished (WebView view, string url)
			{
				var layoutProp = view.LayoutParameters;
				layoutProp.Height = ViewGroup.LayoutParams.WrapContent;
				view.LayoutParameters = layoutProp;

				base.OnPageFinished (view, url);
			}
		}
	}
}
