/*
 * Lets the user pick songs that are not yet favorites and add them in one step. InitializeView
 * builds a list adapter with no songs, then starts an asynchronous load of unfavorited songs. When
 * the load completes, the adapter's contents are replaced, the stored sort is applied and
 * selection is enabled. Search text filters the adapter, menu items toggle song durations, open a
 * sort dialog or open settings, and the floating button saves the selected songs and closes with
 * Ok.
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
    [Activity(Label = "Add Favorites")]
    class AddFavoritesActivity : ZaldevexActivity, SearchView.IOnQueryTextListener, ISongViewModelClickedHandler
    {
        #region Private Properties

        /// <summary>
        /// Holds the songs and their selection state; the select-all box, the count label and the
        /// OK button all read from it.
        /// </summary>
        private SongsAdapter _adapter;
        private IMenuItem _miShowSongDurations;
        private SearchView _searchView;
        private CheckBox _chkSelectAll;
        private TextView _lblTotalSelected;
        private RecyclerView _listViewSongs;
        private Refractored.Fab.FloatingActionButton _fabOK;

        #endregion // Private Properties

        #region Overrides

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            ActionBar.SetBackgroundDrawable(new ColorDrawable(ZaldevexApp.BackgroundColor));
            SetContentView(Resource.Layout.ActivityAddFavorites);
            InitializeTTS();

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            InitializeView();
        }

        /// <summary>
        /// This runs every time the menu is prepared, including after InvalidateOptionsMenu.
        /// Inflating only into an empty menu keeps items from being duplicated and keeps the search
        /// view from being set up again.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            if (menu.Size() == 0)
            {
                MenuInflater.Inflate(Resource.Menu.AddFavoritesOptionsMenu, menu);

                // SetGroupDividerEnabled exists only from API level 28 (P), so older devices skip
                // it.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.P)
                {
                    menu.SetGroupDividerEnabled(true);
                }

                _miShowSongDurations = menu.FindItem(Resource.Id._miShowSongDurations);
                IZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
                _miShowSongDurations.SetChecked(zaldevexService.GetSettings().ShowSongDurations);

                IMenuItem miSearch = menu.FindItem(Resource.Id._miSearch);
                _searchView = (SearchView)miSearch.ActionView;
                // int.MaxValue removes the default width cap, so the expanded search field can
                // span the action bar.
                _searchView.SetMaxWidth(int.MaxValue);
                _searchView.SetQueryHint("Search songs");
                _searchView.SetOnQueryTextListener(this);
            }

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            IZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);

            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                case Resource.Id._miShowSongDurations:
                    {
                        // The toggled value is saved first, then applied to both the menu check
                        // mark and the adapter, so all three stay in step.
                        Settings settings = zaldevexService.GetSettings();
                        settings.ShowSongDurations = !settings.ShowSongDurations;
                        zaldevexService.SetSettings(settings);
                        _miShowSongDurations.SetChecked(settings.ShowSongDurations);
                        _adapter.ShowSongDurations = settings.ShowSongDurations;
                    }
                    return true;

                case Resource.Id._miSort:
                    {
                        SongSortSpec songSortSpec = zaldevexService.GetSongSortSpec();
                        // The chosen sort is saved and applied in sortDlg_OnDialogClosed, not
                        // here.
                        DlgSongListSort sortDlg = new DlgSongListSort(this, songSortSpec);
                        sortDlg.OnDialogClosed += sortDlg_OnDialogClosed;
                        sortDlg.ShowDialog();
                    }
                    return true;

                case Resource.Id._miSettings:
                    {
                        Intent intent = new Intent(this, typeof(SettingsActivity));
                        StartActivityForResult(intent, (int)RequestCode.Settings);
                        OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutToLeft);
                    }
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            // The list is reloaded only when Settings returns Ok; any other result or request code
            // is ignored.
            if (resultCode == Result.Ok && requestCode == (int)RequestCode.Settings)
            {
                GetUnfavoritedSongs();
            }
        }

        public override void OnBackPressed()
        {
            // collapse and restore the actionbar if search is currently expanded
            if (!_searchView.Iconified)
            {
                _searchView.OnActionViewCollapsed();
                InvalidateOptionsMenu();
                return;
            }

            Intent intent = new Intent();
            SetResult(Result.Ok, intent);
            Finish();
        }

        public bool OnQueryTextChange(string newText)
        {
            _adapter.ApplyFilter(newText);
            return true;
        }

        /// <summary>
        /// Returning false leaves submit to the SearchView's default handling; filtering already
        /// happens on every text change.
        /// </summary>
        public bool OnQueryTextSubmit(string query)
        {
            return false;
        }

        /// <summary>
        /// Toggles one song, then sets the select-all box to whether every song is now selected and
        /// updates the count.
        /// </summary>
        public void OnSongViewModelClicked(SongViewModel songViewModel)
        {
            HideKeyboard();
            songViewModel.Selected = !songViewModel.Selected;
            _adapter.NotifyDataSetChanged();
            _chkSelectAll.Checked = _adapter.AreAllSelected();
            UpdateSelectedCount();
        }

        #endregion // Overrides

        #region Event Handlers

        /// <summary>
        /// Click fires after the box has toggled, so Checked already holds the new state that is
        /// passed to SelectAll.
        /// </summary>
        private void _chkSelectAll_Click(object sender, EventArgs e)
        {
            _adapter.SelectAll(_chkSelectAll.Checked);
            UpdateSelectedCount();
        }

        private void _fabOK_Click(object sender, EventArgs e)
        {
            // The projection is lazy. It is enumerated once by Any and again by AddToFavorites.
            // With nothing selected, a toast is shown and the screen stays open.
            IEnumerable<Song> selectedSongs = _adapter.GetSelectedSongs().Select(p => p.Song);
            if (!selectedSongs.Any())
            {
                Toast.MakeText(this, "No songs selected.", ToastLength.Short).Show();
                return;
            }

            IZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
            zaldevexService.AddToFavorites(selectedSongs);

            Intent intent = new Intent();
            SetResult(Result.Ok, intent);
            Finish();
        }

        #endregion // Event Handlers

        #region Private Methods

        private void InitializeView()
        {
            _chkSelectAll = FindViewById<CheckBox>(Resource.Id._chkSelectAll);
            _chkSelectAll.Click += _chkSelectAll_Click;

            _lblTotalSelected = FindViewById<TextView>(Resource.Id._lblTotalSelected);

            _fabOK = FindViewById<Refractored.Fab.FloatingActionButton>(Resource.Id._fabOK);
            _fabOK.Click += _fabOK_Click;

            // Title ascending is used only until the load completes and the stored sort is
            // applied.
            SongSortSpec sortSpec = new SongSortSpec() { SortMode = SongSortMode.Title, Ascending = true };
            IZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
            _adapter = new SongsAdapter(this, new List<Song>(), sortSpec, zaldevexService.GetSettings().ShowSongDurations);

            _listViewSongs = FindViewById<RecyclerView>(Resource.Id._listViewSongs);
            _listViewSongs.SetAdapter(_adapter);
            _listViewSongs.SetLayoutManager(new LinearLayoutManager(this));

            GetUnfavoritedSongs();
        }

        private void GetUnfavoritedSongs()
        {
            // A load requested while another call is busy is dropped with a message, not queued,
            // so a reload after Settings can be lost this way.
            if (_busyLevel != 0)
            {
                string message = "Hang on - I'm busy!";
                Toast.MakeText(this, message, ToastLength.Short).Show();
                Say(message);
                return;
            }

            _busyLevel += 1;
            ShowProgressBar(true);
            ShowStatusMessage(StatusMessageType.Informational, "Getting songs...");

            ZaldevexService svc = new ZaldevexService(FilesDir.Path);
            svc.GetUnfavoritedSongsCompleted += Svc_GetUnfavoritedSongsCompleted;
            svc.GetUnfavoritedSongsAsync();
        }

        private void Svc_GetUnfavoritedSongsCompleted(object sender, ZaldevexServiceResponse<List<Song>> e)
        {
            _busyLevel -= 1;
            ShowProgressBar(false);
            HideStatusMessage();
            HideKeyboard();

            IZaldevexService svc = (IZaldevexService)sender;
            svc.GetUnfavoritedSongsCompleted -= Svc_GetUnfavoritedSongsCompleted;

            if (!e.Success || !string.IsNullOrEmpty(e.Error))
            {
                ShowStatusMessage(StatusMessageType.Failure, e.Error);
                return;
            }

            // The steps run in this order: replace the contents, sort them, enable selection, then
            // refresh the list once.
            _adapter.ReplaceContents(e.Result);
            _adapter.ApplySort(svc.GetSongSortSpec());
            _adapter.AllowSelection(true);
            _adapter.NotifyDataSetChanged();

            // The select-all box is cleared and the count recomputed, so both match the freshly
            // loaded list.
            _chkSelectAll.Checked = false;
            UpdateSelectedCount();
        }

        private void UpdateSelectedCount()
        {
            int selectedCount = _adapter.GetSelectedSongs().Count();
            // A count of 0 leaves the label blank; 3 shows "3 SELECTED".
            string selectedCountText = selectedCount == 0 ? string.Empty : string.Format("{0} SELECTED", selectedCount);
            _lblTotalSelected.Text = selectedCountText;
        }

        /// <summary>
        /// Detaches from the dialog, saves the chosen sort so later loads reuse it, and re-sorts
        /// the current list.
        /// </summary>
        private void sortDlg_OnDialogClosed(object sender, SongSortSpec sortSpec)
        {
            DlgSongListSort sortDlg = (DlgSongListSort)sender;
            sortDlg.OnDialogClosed -= sortDlg_OnDialogClosed;

            IZaldevexService zaldevexService = new ZaldevexService(FilesDir.Path);
            zaldevexService.SetSongSortSpec(sortSpec);

            _adapter.ApplySort(sortSpec);
        }

        #endregion // Private Methods
    }
}
