using Android.Webkit;

namespace Zaldevex	{

	// Keeps the pages a user opens from a web page inside the app's web view
	class ZaldevexWebViewClient : WebViewClient	{

		/// <summary>
		/// Returning true after loading the URL here keeps every link inside this web view.
		/// </summary>
		public override bool ShouldOverrideUrlLoading(WebView view, string url)	{

			view.LoadUrl(url);
			return true;
		}
	}
}
