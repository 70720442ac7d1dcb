/*
 * Feeds songs to a RecyclerView, holding every song in _songs and the rows on screen in
 * _filteredSongs. Adding, replacing, removing and swapping songs all re-run ApplyFilter with the
 * stored filter text. ApplyFilter rebuilds _filteredSongs by title match or, when nothing matches
 * by title, by artist match, then calls ApplySort, which reorders those rows and signals the view.
 * Rows are bound from _filteredSongs by position, while AreAnySelected, the selected-song getters
 * and GetSelectedSongPositions work over the whole of _songs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
	class SongsAdapter : RecyclerView.Adapter
	{
		ISongViewModelClickedHandler _songClickedHandler = null;		
		string _filterText = null;
		SongSortSpec _sortSpec = null;
		bool _showSongDurations = false;
		/// <summary>
		/// Setting it rebinds every row, because each row reads the flag when it is bound.
		/// </summary>
		public bool ShowSongDurations
        {
            get
            {
				return _showSongDurations;
			}
            set
            {
				_showSongDurations = value;
				NotifyDataSetChanged();
			}
		}
		public bool AllowReordering
        {
			// can't reorder if there's a filter applied or selection is enabled
            get
            {
				// Any single song with AllowSelection on blocks reordering, as does any non-empty
				// filter text.
				return string.IsNullOrEmpty(_filterText) && !_songs.Any(p => p.AllowSelection);
			}
        }

		List<SongViewModel> _songs = new List<SongViewModel>();
		List<SongViewModel> _filteredSongs = new List<SongViewModel>();

		public SongsAdapter(ISongViewModelClickedHandler songClickedHandler,
							IEnumerable<Song> songs,
							SongSortSpec sortSpec,
							bool showSongDurations
							)
		{
			_songClickedHandler = songClickedHandler;

			// A null spec is kept as null, and ApplySort then leaves the filtered order unsorted.
			if (sortSpec != null)
			{
				_sortSpec = new SongSortSpec(sortSpec);
			}

			_showSongDurations = showSongDurations;

			_songs = new List<SongViewModel>();

			foreach (var song in songs)
			{
				_songs.Add(new SongViewModel(song));
			}

			ApplyFilter(null);
		}
		public override int ItemCount { get { return _filteredSongs.Count; } }

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// There is one view type, so viewType is unused and each holder wraps a new
			// SongListViewItemControl.
			View view = new SongListViewItemControl(parent.Context);

			return new ViewHolder(view);
		}
		public class ViewHolder : RecyclerView.ViewHolder
		{
			public ViewHolder(View itemView) : base(itemView) { }
		}
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			SongViewModel song = _filteredSongs.ElementAt(position);
			// Holders come only from OnCreateViewHolder above, so ItemView is always a
			// SongListViewItemControl.
			SongListViewItemControl control = (SongListViewItemControl)holder.ItemView;
			control.Update(_songClickedHandler, song, ShowSongDurations);
		}

		public Song GetSongByPosition(int position)
		{
			// Positions past the end give null, but a negative position makes ElementAt throw
			// ArgumentOutOfRangeException.
			if (position < _filteredSongs.Count)
			{
				var songViewModel = _filteredSongs.ElementAt(position);
				return songViewModel.Song;
			}
			else
			{
				return null;
			}
		}
		public Song GetSongBySongListMemberId(Guid songListMemberId)
		{
			// Returns null when no song has the id; SingleOrDefault throws
			// InvalidOperationException if two songs share it.
			return _songs.SingleOrDefault(p => p.Song.Info.SongListMemberId == songListMemberId)?.Song;
		}

		public void ReplaceContents(IEnumerable<Song> songs)
        {
			_songs.Clear();
			AddContents(songs);
		}
		public void AddContents(IEnumerable<Song> songs)
		{			
			foreach (var song in songs)
			{
				_songs.Add(new SongViewModel(song));
			} 

			ApplyFilter(_filterText);
		}
		public void RemoveSong(Song song)
        {
			// may not contain song
			var songToRemove = _songs.FirstOrDefault(p => p.Song.Info.Artist == song.Info.Artist && p.Song.Info.Title == song.Info.Title);
			if (songToRemove != null)
			{
				_songs.Remove(songToRemove);
				ApplyFilter(_filterText);
			}
		}
		public void MoveBefore(SongViewModel song, SongViewModel target)
        {
			// Returns -1 if not found
			int songPosition = _songs.IndexOf(song);
			int targetPosition = _songs.IndexOf(target); 

			if (songPosition != -1 && targetPosition != -1)
			{
				// swap
				_songs[songPosition] = target;
				_songs[targetPosition] = song;
				ApplyFilter(_filterText);
				// The reported indexes come from _songs and match screen rows only while the
				// filtered rows keep the _songs order.
				NotifyItemMoved(songPosition, targetPosition);
			}
        }

		public void ApplyFilter(string filterText)
		{
			// The raw text is stored as it is, with no trimming or case change, and is reused by
			// every later content change.
			_filterText = filterText;
			_filteredSongs.Clear();

			// apply filter to list of all songs, order is arbitrary
			foreach (var song in _songs)
			{
				// match by title 
				if (song.Song.Info.MatchesTitle(filterText))
				{
					_filteredSongs.Add(song);
				}
			}

            // no matches on title, match by artist
            if (_filteredSongs.Any() == false)
            {
				foreach (var song in _songs)
				{
					if (song.Song.Info.MatchesArtist(filterText))
					{
						_filteredSongs.Add(song);
					}
				}
			}

			ApplySort(_sortSpec);
		}
		public void ApplySort(SongSortSpec sortSpec)
		{
			_sortSpec = sortSpec;

            // With a null spec the rows keep _songs order, which is the order MoveBefore changes.
            if (_sortSpec != null)
            {
				switch (_sortSpec.SortMode)
				{
					case SongSortMode.Title:
						if (_sortSpec.Ascending)
						{
							_filteredSongs = _filteredSongs.OrderBy(p => p.Song.Info.Title).ThenBy(p => p.Song.Info.Artist).ToList();
						}
						else
						{
							_filteredSongs = _filteredSongs.OrderByDescending(p => p.Song.Info.Title).ThenBy(p => p.Song.Info.Artist).ToList();
						}
						break;
					case SongSortMode.Artist:

						if (_sortSpec.Ascending)
						{
							_filteredSongs = _filteredSongs.OrderBy(p => p.Song.Info.Artist).ThenBy(p => p.Song.Info.Title).ToList();
						}
						else
						{
							_filteredSongs = _filteredSongs.OrderByDescending(p => p.Song.Info.Artist).ThenBy(p => p.Song.Info.Title).ToList();
						}
						break;
					case SongSortMode.Duration:

						if (_sortSpec.Ascending)
						{
							// Songs with the same duration fall back to title and then artist,
							// both ascending in either direction.
							_filteredSongs = _filteredSongs.OrderBy(p => p.Song.Info.Duration).ThenBy(p => p.Song.Info.Title).ThenBy(p => p.Song.Info.Artist).ToList();
						}
						else
						{
							_filteredSongs = _filteredSongs.OrderByDescending(p => p.Song.Info.Duration).ThenBy(p => p.Song.Info.Title).ThenBy(p => p.Song.Info.Artist).ToList();
						}
						break;
					case SongSortMode.CustomCapoPosition:

						if (_sortSpec.Ascending)
						{
							_filteredSongs = _filteredSongs.OrderBy(p => p.Song.Attributes.CustomCapoPosition).ThenBy(p => p.Song.Info.Title).ThenBy(p => p.Song.Info.Artist).ToList();
						}
						else
						{
							_filteredSongs = _filteredSongs.OrderByDescending(p => p.Song.Attributes.CustomCapoPosition).ThenBy(p => p.Song.Info.Title).ThenBy(p => p.Song.Info.Artist).ToList();
						}

						// move songs with non 0 custom capo to start of list; move songs w/ 0 custom capo to end of list
						var withCustomCapo = _filteredSongs.Where(p => p.Song.Attributes.CustomCapoPosition != 0).ToList();
						withCustomCapo.AddRange(_filteredSongs.Where(p => p.Song.Attributes.CustomCapoPosition == 0));
						_filteredSongs = withCustomCapo;

						break;
				}
			}

			NotifyDataSetChanged();
		}

		public void AllowSelection(bool allow)
        {
            // Switching the mode either way clears every selection, including songs hidden by the
            // filter.
            foreach (var song in _songs)
            {
				song.AllowSelection = allow;
				song.Selected = false;
            }

			NotifyDataSetChanged();
		}

		public void SelectAll(bool select)
		{
			// Only visible songs change, so hidden songs keep their earlier selection.
			foreach (var song in _filteredSongs)
			{
				song.Selected = select;
			}

			NotifyDataSetChanged();
		}

		public bool AreAllSelected()
        {
            // True only when at least one song is visible and every visible song allows selection
            // and is selected; no visible songs gives false.
            if (_filteredSongs.Any())
            {
				if (_filteredSongs.Any(p => p.AllowSelection == false) || _filteredSongs.Any(p => p.Selected == false))
                {
					return false;
                }

				return true;
            }

			return false;			
		}
		public bool AreAnySelected()
		{
			return _songs.Any(p => p.Selected);
		}
		public IEnumerable<SongViewModel> GetSelectedSongs()
        {
			return _songs.Where(p => p.Selected).ToList();
        }
		public IEnumerable<int> GetSelectedSongPositions()
		{
			var selectedSongPositions = new List<int>();

			// Positions are indexes into _songs, so they can differ from row positions while a
			// filter or sort is applied.
			for (var index = 0; index < _songs.Count; index++)
            {
				if (_songs[index].Selected)
				{
					selectedSongPositions.Add(index);
				}
            }

			return selectedSongPositions;
		}
		public IEnumerable<Guid> GetSelectedSongIds()
		{
			// The query is not run until it is enumerated, so it reflects the selection at that
			// time, not at the time of the call.
			return _songs.Where(p => p.Selected).Select(p => p.Song.Info.SongListMemberId);
		}
	}
}
