// Part of the stand-in for the Android platform: Android.Webkit (a web view that keeps its address; loads go to Host.LoadedUrls).
using Android.Content;
using Android.Util;
using Android.Views;
using StandIn;

namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		internal WebSettings()
		{
		}

		public sealed class PluginState : Java.Lang.Object
		{
			private PluginState()
			{
			}

			public static PluginState On { get; } = new PluginState();
		}

		public bool JavaScriptEnabled { get; set; }

		public void SetPluginState(PluginState state)
		{
		}
	}

	public class WebViewClient : Java.Lang.Object
	{
		/// <summary>Asked about a navigation within a page (the stand-in's pages do not navigate).</summary>
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
		{
			return false;
		}
	}

	public class WebView : ViewGroup
	{
		public WebView(Context context) : base(context)
		{
		}

		public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public WebSettings Settings { get; } = new WebSettings();

		public string Url { get; private set; }

		internal WebViewClient Client { get; private set; }

		public void SetWebViewClient(WebViewClient client)
		{
			Client = client;
		}

		public void LoadUrl(string url)
		{
			Url = url;
			Host.Record(Host.LoadedUrlList, url);
		}
	}
}
