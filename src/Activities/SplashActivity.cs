/*
 * Launch screen: it sets the layout, starts speech, hides the five menu buttons and starts the
 * service's asynchronous initialization on the app's files directory. Initialize raises the
 * inherited _busyLevel counter and the completion handler lowers it, so a second start during a
 * run is refused with a toast and a spoken message. On completion the progress and status are
 * cleared, and then either the error is shown with the buttons left hidden or the buttons appear.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
    /// <summary>
    /// MainLauncher makes this the activity that the device launcher opens.
    /// </summary>
    [Activity(Label = "Zaldevex", MainLauncher = true)]
    internal class SplashActivity : ZaldevexActivity
    {
        private TextView _lblAppName;
        private Button _btnArtists;
        private Button _btnSongLists;
        private Button _btnFavoriteSongs;
        private Button _btnAbout;
        private Button _btnSettings;

        protected override void OnCreate( Bundle bundle ) {
            base.OnCreate( bundle );

            // The layout must be set before InitializeView, because each FindViewById searches it.
            SetContentView( Resource.Layout.ActivitySplash );

            InitializeTTS();

            InitializeView();
        }

        private void InitializeView() {
            _lblAppName = FindViewById<TextView>( Resource.Id._lblAppName );
            _lblAppName.Text = ZaldevexApp.AppTitle;

            _btnArtists = FindViewById<Button>( Resource.Id._btnArtists );
            _btnArtists.Click += ( sender, e ) => Open( typeof( ArtistsActivity ) );
            _btnSongLists = FindViewById<Button>( Resource.Id._btnSongLists );
            _btnSongLists.Click += ( sender, e ) => Open( typeof( SongListsActivity ) );
            _btnFavoriteSongs = FindViewById<Button>( Resource.Id._btnFavoriteSongs );
            _btnFavoriteSongs.Click += ( sender, e ) => Open( typeof( FavoritesActivity ) );
            _btnAbout = FindViewById<Button>( Resource.Id._btnAbout );
            _btnAbout.Click += ( sender, e ) => Open( typeof( AboutActivity ) );
            _btnSettings = FindViewById<Button>( Resource.Id._btnSettings );
            _btnSettings.Click += ( sender, e ) => Open( typeof( SettingsActivity ) );

            // The buttons stay hidden until the service reports success, so no screen can open
            // before then.
            ShowButtons( false );
            Initialize();
        }

        private void Initialize() {
            // A nonzero count means an initialization is already running, so this request is
            // refused instead of creating a second service.
            if( _busyLevel != 0 ) {
                var msg = "Hang on - I'm busy!";
                Toast.MakeText( this, msg, ToastLength.Short ).Show();
                Say( msg );
                return;
            }
            _busyLevel++;
            ShowProgressBar( true );
            ShowStatusMessage( StatusMessageType.Informational, "Starting..." );

            var svc = new ZaldevexService( FilesDir.Path );
            // The handler is attached before InitializeAsync runs, so the completion is not
            // missed.
            svc.InitializeCompleted += Svc_InitializeCompleted;
            svc.InitializeAsync();
        }

        private void ShowButtons( bool show ) {
            var visibility = show ? ViewStates.Visible : ViewStates.Gone;
            _btnArtists.Visibility = visibility;
            _btnSongLists.Visibility = visibility;
            _btnFavoriteSongs.Visibility = visibility;
            _btnAbout.Visibility = visibility;
            _btnSettings.Visibility = visibility;
        }

        private void Open( System.Type activityType ) {
            StartActivity( new Intent( this, activityType ) );
            // Android applies this transition only when it is called right after StartActivity.
            OverridePendingTransition( Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft );
        }

        private void Svc_InitializeCompleted( object sender, ZaldevexServiceResponse<object> e ) {
            _busyLevel--;
            ShowProgressBar( false );
            HideStatusMessage();

            ((ZaldevexService)sender).InitializeCompleted -= Svc_InitializeCompleted;

            // The response counts as failed when Success is false or it carries any error text.
            if( !e.Success || !string.IsNullOrEmpty( e.Error ) ) {
                ShowStatusMessage( StatusMessageType.Failure, e.Error );
                return;
            }

            ShowButtons( true );
        }
    }
}
