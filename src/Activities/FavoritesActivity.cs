/*
 * Shows the user's favorite songs in a RecyclerView and lets them open a song, add favorites
 * through another activity, or switch into a remove mode where taps select rows instead. Loading
 * is asynchronous: GetFavoriteSongs raises the inherited _busyLevel, subscribes to a fresh
 * ZaldevexService and starts the fetch, and Svc_GetFavoriteSongsCompleted lowers the busy level
 * and fills the adapter. _removeMode changes what row taps, the Back key and the floating buttons
 * do, and ToggleRemoveMode is the only place it flips.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

namespace Zaldevex
{
    [Activity(Label = "Favorites")]
    class FavoritesActivity : ZaldevexActivity, ISongViewModelClickedHandler
    {
        #region Private Properties

        /// <summary>
        /// Created in InitializeView with an empty list; every later load replaces its contents
        /// rather than building a new adapter.
        /// </summary>
        private SongsAdapter _adapter;
        private RecyclerView _listViewFavorites;
        private TextView _lblNoSongs;
        private Refractored.Fab.FloatingActionButton _fabAddFavorite;
        private Refractored.Fab.FloatingActionButton _fabRemoveSongs;
        /// <summary>
        /// True while rows are being picked for removal; Back, row taps and the visible floating
        /// button all branch on it.
        /// </summary>
        private bool _removeMode;

        #endregion // Private Properties

        #region Overrides

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            ActionBar.SetBackgroundDrawable(new ColorDrawable(ZaldevexApp.BackgroundColor));
            SetContentView(Resource.Layout.ActivityFavorites);
            InitializeTTS();

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            InitializeView();
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Inflates only while the menu is still empty, so repeated prepare calls do not add
            // the items a second time.
            if (menu.Size() == 0)
            {
                MenuInflater.Inflate(Resource.Menu.FavoritesOptionsMenu, menu);
            }

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                case Resource.Id._miRemoveSongs:
                    ToggleRemoveMode();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Both child activities (SongActivity and AddFavoritesActivity) report here; any Ok result
        /// reloads the favorites whichever request it answers, and other results leave the list as
        /// it is.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [global::Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                GetFavoriteSongs();
            }
        }

        public override void OnBackPressed()
        {
            // Back first leaves remove mode, so from there it takes two presses to close the
            // screen.
            if (_removeMode)
            {
                ToggleRemoveMode();
                return;
            }

            // Ok is returned on every close, so the caller is told to refresh even when nothing
            // changed.
            SetResult(Result.Ok, new Intent());
            Finish();
        }

        public void OnSongViewModelClicked(SongViewModel songViewModel)
        {
            // In remove mode a tap only flips the row's selection and redraws the list; no song is
            // opened.
            if (_removeMode)
            {
                songViewModel.Selected = !songViewModel.Selected;
                _adapter.NotifyDataSetChanged();
                return;
            }

            // SongActivity reads the song from this static property, so it must be set before that
            // activity starts.
            SongActivity.Song = songViewModel.Song;
            StartActivityForResult(new Intent(this, typeof(SongActivity)), (int)RequestCode.Song);
            OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
        }

        #endregion // Overrides

        #region Event Handlers

        private void _fabAddFavorite_Click(object sender, EventArgs e)
        {
            StartActivityForResult(new Intent(this, typeof(AddFavoritesActivity)), (int)RequestCode.AddFavorites);
            OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
        }

        private void _fabRemoveSongs_Click(object sender, EventArgs e)
        {
            // The selection is read from the adapter at click time; an empty selection shows a
            // toast and changes nothing.
            List<Song> selectedSongs = _adapter.GetSelectedSongs().Select(p => p.Song).ToList();
            if (!selectedSongs.Any())
            {
                Toast.MakeText(this, "No songs selected.", ToastLength.Short).Show();
                return;
            }

            // Removal goes through a new service instance, then the screen leaves remove mode and
            // reloads so the list matches what is stored.
            new ZaldevexService(FilesDir.Path).RemoveFromFavorites(selectedSongs);
            Toast.MakeText(this, "Removed from favorites.", ToastLength.Short).Show();

            ToggleRemoveMode();
            GetFavoriteSongs();
        }

        private void Svc_GetFavoriteSongsCompleted(object sender, ZaldevexServiceResponse<List<Song>> e)
        {
            // Undoes the increment made in GetFavoriteSongs; it runs before the error check so a
            // failed load does not leave the screen reporting busy.
            _busyLevel -= 1;
            ShowProgressBar(false);
            HideStatusMessage();

            ZaldevexService zaldevexService = (ZaldevexService)sender;
            // Every load subscribes on a new service instance, so the handler detaches itself from
            // the one that raised it.
            zaldevexService.GetFavoriteSongsCompleted -= Svc_GetFavoriteSongsCompleted;

            // A response counts as failed if Success is false or any error text came back; the old
            // list then stays shown.
            if (!e.Success || !string.IsNullOrEmpty(e.Error))
            {
                ShowStatusMessage(StatusMessageType.Failure, e.Error);
                return;
            }

            _adapter.ReplaceContents(e.Result);
            // The empty label follows the service's AnyFavoritesExist check rather than the count
            // in e.Result.
            _lblNoSongs.Visibility = zaldevexService.AnyFavoritesExist() ? ViewStates.Gone : ViewStates.Visible;
        }

        #endregion // Event Handlers

        #region Private Methods

        private void InitializeView()
        {
            _lblNoSongs = FindViewById<TextView>(Resource.Id._lblNoSongs);

            _fabAddFavorite = FindViewById<Refractored.Fab.FloatingActionButton>(Resource.Id._fabAddFavorite);
            _fabAddFavorite.Click += _fabAddFavorite_Click;

            _fabRemoveSongs = FindViewById<Refractored.Fab.FloatingActionButton>(Resource.Id._fabRemoveSongs);
            _fabRemoveSongs.Click += _fabRemoveSongs_Click;

            ZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
            // The duration setting is read once here; a later change to it takes effect only when
            // this screen is created again.
            _adapter = new SongsAdapter(this, new List<Song>(), null, zaldevexService.GetSettings().ShowSongDurations);

            _listViewFavorites = FindViewById<RecyclerView>(Resource.Id._listViewFavorites);
            _listViewFavorites.SetAdapter(_adapter);
            _listViewFavorites.SetLayoutManager(new LinearLayoutManager(this));

            GetFavoriteSongs();
        }

        private void GetFavoriteSongs()
        {
            // A load already in flight refuses a second one and tells the user by toast and speech
            // instead of queuing it.
            if (_busyLevel != 0)
            {
                string message = "Hang on - I'm busy!";
                Toast.MakeText(this, message, ToastLength.Short).Show();
                Say(message);
                return;
            }

            _busyLevel += 1;
            ShowProgressBar(true);
            ShowStatusMessage(StatusMessageType.Informational, "Getting favorites...");

            ZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
            zaldevexService.GetFavoriteSongsCompleted += Svc_GetFavoriteSongsCompleted;
            zaldevexService.GetFavoriteSongsAsync();
        }

        private void ToggleRemoveMode()
        {
            // Title, adapter selection and floating buttons all follow the new value, so after
            // each toggle exactly one of add or remove is visible.
            _removeMode = !_removeMode;

            ActionBar.Title = _removeMode ? "Remove Favorites" : "Favorites";
            _adapter.AllowSelection(_removeMode);
            _fabAddFavorite.Visibility = _removeMode ? ViewStates.Gone : ViewStates.Visible;
            _fabRemoveSongs.Visibility = _removeMode ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion // Private Methods
    }
}
