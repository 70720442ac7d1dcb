/*
 * Shows one song as a list row. The first Update inflates the row layout, caches its child views
 * and subscribes the click handlers. Every Update then rebinds those views to the given
 * SongViewModel and stores the click handler. A tap on the row or on the selection checkbox
 * reports the bound model to that handler, and NotifyDrag swaps the row background while the row
 * is being dragged.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;

namespace Zaldevex
{
    class SongListViewItemControl : LinearLayout
    {
        private ViewGroup _layoutRoot;
        private CheckBox _chkSelect;
        private ImageView _imgSong;
        private TextView _lblDuration;
        private TextView _lblSongTitle;
        private TextView _lblArtist;

        private ViewGroup _layoutCapo;
        private TextView _lblCapo;

        private ISongViewModelClickedHandler _songViewModelClickedHandler;
        private SongViewModel _song;

        public SongListViewItemControl(Context ctx)
            : base(ctx)
        {
        }

        public SongListViewItemControl(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public SongListViewItemControl(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// The model bound by the most recent Update, or null before the first Update.
        /// </summary>
        public SongViewModel Song
        {
            get { return _song; }
        }

        public void Update(ISongViewModelClickedHandler songClickedHandler, SongViewModel song, bool showDuration)
        {
            // The title label also serves as the "already inflated" flag. Because of this, the
            // layout is inflated and the click events are subscribed only once, even when the
            // control is rebound to other songs.
            if (_lblSongTitle == null)
            {
                Inflate(Context, Resource.Layout.ListViewItemSongRelative, this);
                _layoutRoot = FindViewById<ViewGroup>(Resource.Id._layoutRoot);
                _chkSelect = FindViewById<CheckBox>(Resource.Id._chkSelect);
                _chkSelect.Click += _chkSelect_Click;
                _imgSong = FindViewById<ImageView>(Resource.Id._imgSong);
                _lblDuration = FindViewById<TextView>(Resource.Id._lblDuration);
                _lblSongTitle = FindViewById<TextView>(Resource.Id._lblSongTitle);
                _lblArtist = FindViewById<TextView>(Resource.Id._lblArtist);
                _layoutCapo = FindViewById<ViewGroup>(Resource.Id._layoutCapo);
                _lblCapo = FindViewById<TextView>(Resource.Id._lblCapo);

                Click += SongListViewItemControl_Click;
            }

            _songViewModelClickedHandler = songClickedHandler;
            _song = song;

            // The highlighted background needs both flags, so a song marked Selected is drawn
            // plain when selection is not allowed.
            bool selected = _song.AllowSelection && _song.Selected;
            Drawable background = this.Resources.GetDrawable(selected ? Resource.Drawable.SelectedListViewItemBackground : Resource.Drawable.StandardListViewItemBackground);
            _layoutRoot.SetBackgroundDrawable(background);

            _imgSong.SetBackgroundResource(song.Song.Attributes.IsFavorite ? Resource.Drawable.song_favorite_128 : Resource.Drawable.song_128);

            int duration = _song.Song.Info.Duration;
            _lblDuration.Visibility = showDuration ? ViewStates.Visible : ViewStates.Gone;
            if (showDuration)
            {
                // Duration is in seconds and is shown as minutes plus zero-padded seconds, so 185
                // prints as 3:05.
                _lblDuration.Text = string.Format("{0}:{1:00}", duration / 60, duration % 60);
            }

            _lblSongTitle.Text = song.Song.Info.Title;
            _lblArtist.Text = song.Song.Info.Artist;

            _lblCapo.Text = song.Song.Attributes.CustomCapoPosition.ToString();
            // Invisible keeps the capo area's space, so rows with and without a custom capo keep
            // the same layout. A position of 0 hides it.
            _layoutCapo.Visibility = song.Song.Attributes.CustomCapoPosition == 0 ? ViewStates.Invisible : ViewStates.Visible;

            // Gone takes the checkbox out of the layout, but its Checked state is still set from
            // Selected.
            _chkSelect.Visibility = song.AllowSelection ? ViewStates.Visible : ViewStates.Gone;
            _chkSelect.Checked = song.Selected;
        }

        /// <summary>
        /// Shows the selected background while dragging and the standard one afterwards, ignoring
        /// the song's selection state until the next Update. Update must have run first, because
        /// _layoutRoot is only assigned there.
        /// </summary>
        public void NotifyDrag(bool dragging)
        {
            Drawable background = this.Resources.GetDrawable(dragging ? Resource.Drawable.SelectedListViewItemBackground : Resource.Drawable.StandardListViewItemBackground);
            _layoutRoot.SetBackgroundDrawable(background);
        }

        /// <summary>
        /// Forwards a checkbox tap to the same handler as a row tap, passing the currently bound
        /// model.
        /// </summary>
        private void _chkSelect_Click(object sender, EventArgs e)
        {
            _songViewModelClickedHandler.OnSongViewModelClicked(_song);
        }

        private void SongListViewItemControl_Click(object sender, EventArgs e)
        {
            if (_songViewModelClickedHandler != null)
            {
                _songViewModelClickedHandler.OnSongViewModelClicked(_song);
            }
        }
    }
}
