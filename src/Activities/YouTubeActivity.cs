/*
 * Opens a YouTube search for the current song's artist and title in an embedded WebView with
 * JavaScript enabled. The action bar title and subtitle come from SongActivity.Song, while the
 * search query comes from this class's static Song property, so both must be set before the
 * activity starts. The Home button and Back both go through OnBackPressed, which loads a blank
 * page and then finishes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Zaldevex.Utility;
using Android.Content.PM;
using Android.Webkit;
using System.Net;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Zaldevex 	{

	[Activity (Label = "")]
	class YouTubeActivity : ZaldevexActivity	{

		#region Public Properties

		/// <summary>
		/// Static, so it must be set before the activity starts; InitializeView reads its artist
		/// and title to build the search query.
		/// </summary>
		public static Song 	Song		{ get; set; }
		public static string VideoId	{ get; set; }

		#endregion

		#region Overrides

		protected override void OnCreate(Bundle bundle)	{

			base.OnCreate(bundle);

			ActionBar.SetBackgroundDrawable(new ColorDrawable (ZaldevexApp.BackgroundColor));

			SetContentView(Resource.Layout.ActivityYouTube);
			InitializeTTS();

			ActionBar.SetDisplayHomeAsUpEnabled(true);

			InitializeView();
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)	{

			if (menu.Size() == 0)	{

				// Create our top toolbar menu
				MenuInflater.Inflate(Resource.Menu.YouTubeOptionsMenu, menu);
			}

			// Return 'true' to display the menu
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)	{

			switch (item.ItemId)	{

			case Android.Resource.Id.Home:

				OnBackPressed();
				return true;

			}
			return base.OnOptionsItemSelected (item);
		}

		public override void OnBackPressed()	{

			// Leaving WebView may keep playing video in background, so trick WebView into thinking we are at about:blank, which seems to fix it
			_webView.LoadUrl("about:blank");
		
			// Close this activity
			Finish ();
		}

		#endregion

		#region Unique Methods

		private void InitializeView()	{

			// The titles read SongActivity.Song, unlike the query below, which reads this class's
			// Song property.
			ActionBar.Title = SongActivity.Song.Info.Title;
			ActionBar.Subtitle = SongActivity.Song.Info.Artist;

			// Wire up the control variables
			_layoutRoot	= FindViewById<RelativeLayout>(Resource.Id._layoutRoot);
			_webView = FindViewById<WebView>(Resource.Id._webView);
			_webView.SetWebViewClient(new ZaldevexWebViewClient ());
			_webView.Settings.JavaScriptEnabled = true;
			_webView.Settings.SetPluginState(WebSettings.PluginState.On);

			// Artist "The Band" with title "Song" gives "The Band Song", which
			// WebUtility.UrlEncode turns into "The+Band+Song".
			var encodedQuery = System.Net.WebUtility.UrlEncode(string.Format("{0} {1}", Song.Info.Artist, Song.Info.Title));

			var url = $"https://www.youtube.com/results?search_query={encodedQuery}";
			_webView.LoadUrl(url);
		}
			
		#endregion

		private RelativeLayout 	_layoutRoot;
		private WebView 		_webView;
	}
}
