/*
 * Shows the songs of one artist, passed in through the static Artist property, in a RecyclerView
 * with a search filter, a sort dialog and a menu toggle for song durations. GetSongs starts an
 * asynchronous service fetch guarded by the inherited _busyLevel, and
 * Svc_GetSongsByArtistCompleted fills the adapter. Tapping a song hands it to SongActivity through
 * its static Song property, and an Ok result from there reloads the list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace Zaldevex
{
    [Activity(Label = "Songs")]
    internal class SongsByArtistActivity : ZaldevexActivity, SearchView.IOnQueryTextListener, ISongViewModelClickedHandler
    {
        /// <summary>
        /// Must be set before this activity starts: OnCreate reads its Name for the title and
        /// GetSongs fetches by that name.
        /// </summary>
        public static Artist Artist { get; set; }

        private SongsAdapter _adapter;
        private SearchView _searchView;
        private IMenuItem _miShowSongDurations;
        private RecyclerView _listViewSongs;

        protected override void OnCreate( Bundle bundle ) {
            base.OnCreate( bundle );

            ActionBar.SetBackgroundDrawable( new Android.Graphics.Drawables.ColorDrawable( ZaldevexApp.BackgroundColor ) );

            SetContentView( Resource.Layout.ActivitySongsByArtist );

            InitializeTTS();

            ActionBar.SetDisplayHomeAsUpEnabled( true );
            ActionBar.Title = Artist.Name;

            InitializeView();
        }

        public override bool OnPrepareOptionsMenu( IMenu menu ) {
            if( menu.Size() == 0 ) {
                // Create options menu
                MenuInflater.Inflate( Resource.Menu.SongsByArtistOptionsMenu, menu );
                _miShowSongDurations = menu.FindItem( Resource.Id._miShowSongDurations );
                // The checkmark starts from the stored setting each time the menu is built.
                _miShowSongDurations.SetChecked( new ZaldevexService( FilesDir.Path ).GetSettings().ShowSongDurations );

                var miSearch = menu.FindItem( Resource.Id._miSearch );
                _searchView = (SearchView)miSearch.ActionView;
                _searchView.SetMaxWidth( int.MaxValue );
                _searchView.SetQueryHint( "Search songs" );
                _searchView.SetOnQueryTextListener( this );
            }
            return true;
        }
        public override bool OnOptionsItemSelected( IMenuItem item ) {
            var svc = new ZaldevexService( FilesDir.Path );
            switch( item.ItemId ) {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                case Resource.Id._miShowSongDurations:
                    var settings = svc.GetSettings();
                    // The setting is flipped, stored, and pushed to both the checkmark and the
                    // adapter, so the list updates without a reload.
                    settings.ShowSongDurations = !settings.ShowSongDurations;
                    svc.SetSettings( settings );
                    _miShowSongDurations.SetChecked( settings.ShowSongDurations );
                    _adapter.ShowSongDurations = settings.ShowSongDurations;
                    return true;

                case Resource.Id._miSort:
                    // The dialog opens on the stored song sort spec; storing and applying the new
                    // one happen in sortDlg_OnDialogClosed.
                    var sortDlg = new DlgSongListSort( this, svc.GetSongSortSpec() );
                    sortDlg.OnDialogClosed += sortDlg_OnDialogClosed;
                    sortDlg.ShowDialog();
                    return true;
            }
            return base.OnOptionsItemSelected( item );
        }
        protected override void OnActivityResult( int requestCode, Result resultCode, Intent data ) {
            // 1 is the request code used when opening SongActivity, so only an Ok from there
            // triggers a reload.
            if( resultCode == Result.Ok && requestCode == 1 )
                GetSongs();
        }
        public override void OnBackPressed() {
            // Back first collapses an open search; only a second press closes the screen, and the
            // result is always Canceled.
            if( !_searchView.Iconified ) {
                _searchView.OnActionViewCollapsed();
                InvalidateOptionsMenu();
            }
            else {
                SetResult( Result.Canceled, new Intent() );
                OverridePendingTransition( Resource.Animation.SlideInFromLeft, Resource.Animation.SlideOutToRight );
                Finish();
            }
        }

        public bool OnQueryTextChange( string newText ) {
            // Filtering happens inside the adapter on the songs already loaded, with no service
            // call per keystroke.
            _adapter.ApplyFilter( newText );
            return true;
        }
        public bool OnQueryTextSubmit( string query ) {
            return false;
        }

        public void OnSongViewModelClicked( SongViewModel songViewModel ) {
            HideKeyboard();

            SongActivity.Song = songViewModel.Song;
            StartActivityForResult( new Intent( this, typeof( SongActivity ) ), 1 );
            OverridePendingTransition( Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft );
        }

        private void InitializeView() {
            var svc = new ZaldevexService( FilesDir.Path );
            // Sort spec and duration setting are read once here; the list stays empty until the
            // fetch completes.
            _adapter = new SongsAdapter( this, new List<Song>(), svc.GetSongSortSpec(), svc.GetSettings().ShowSongDurations );
            _listViewSongs = FindViewById<RecyclerView>( Resource.Id._listViewSongs );
            _listViewSongs.SetAdapter( _adapter );
            _listViewSongs.SetLayoutManager( new LinearLayoutManager( this ) );

            GetSongs();
        }

        private void GetSongs() {
            // A second load while one is running is refused with a toast and a spoken message.
            if( _busyLevel != 0 ) {
                var msg = "Hang on - I'm busy!";
                Toast.MakeText( this, msg, ToastLength.Short ).Show();
                Say( msg );
                return;
            }
            _busyLevel++;
            ShowProgressBar( true );
            ShowStatusMessage( StatusMessageType.Informational, "Getting songs..." );

            var svc = new ZaldevexService( FilesDir.Path );
            svc.GetSongsByArtistCompleted += Svc_GetSongsByArtistCompleted;
            svc.GetSongsByArtistAsync( Artist.Name, false );
        }

        private void sortDlg_OnDialogClosed( object sender, SongSortSpec sortSpec ) {
            ((DlgSongListSort)sender).OnDialogClosed -= sortDlg_OnDialogClosed;

            new ZaldevexService( FilesDir.Path ).SetSongSortSpec( sortSpec );
            _adapter.ApplySort( sortSpec );
        }
        private void Svc_GetSongsByArtistCompleted( object sender, ZaldevexServiceResponse<List<Song>> e ) {
            // Busy state is undone before the error check, so a failed fetch still frees the
            // screen for another load.
            _busyLevel--;
            ShowProgressBar( false );
            HideStatusMessage();

            var svc = (ZaldevexService)sender;
            // The handler detaches from the service instance that raised it; each GetSongs call
            // attaches to a new one.
            svc.GetSongsByArtistCompleted -= Svc_GetSongsByArtistCompleted;

            // Failure means Success is false or error text is present; the current list is kept
            // and the error is shown.
            if( !e.Success || !string.IsNullOrEmpty( e.Error ) ) {
                ShowStatusMessage( StatusMessageType.Failure, e.Error );
                return;
            }

            _adapter.ReplaceContents( e.Result );
        }
    }
}
