/*
 * Supplies song lists to an Android list view, keeping every list in one collection and the
 * visible, filtered and sorted subset in another. The constructor and each content change run
 * ApplyFilter, which rebuilds the visible subset from the text filter and then calls ApplySort,
 * which reorders it and raises NotifyDataSetChanged. Selection state lives on each
 * SongListViewModel. AllowSelection switches it on or off for all lists, SelectAll and
 * AreAllSelected look only at visible lists, and AreAnySelected and GetSelectedSongLists look at
 * every list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
	class SongListsAdapter : BaseAdapter<object>
	{
		Activity _activity = null;
		string _filterText = null;
		bool _allowSelection = false;
		protected SongListSortSpec _sortSpec = null;

		/// <summary>
		/// Every list the adapter holds; _filteredSongLists below is the subset on screen, and
		/// Count, the indexer and GetView read only that subset.
		/// </summary>
		protected List<SongListViewModel> _songLists = new List<SongListViewModel>();
		List<SongListViewModel> _filteredSongLists = new List<SongListViewModel>();

		public SongListsAdapter(Activity context, IEnumerable<SongListInfo> songLists, SongListSortSpec sortSpec)
		{
			_activity = context;

			_songLists = new List<SongListViewModel>();
			// Builds a new spec from the one passed in, so a spec is in place before ApplyFilter
			// reaches ApplySort.
			_sortSpec = new SongListSortSpec(sortSpec);

			foreach (var songList in songLists)
			{
				_songLists.Add(new SongListViewModel(songList));
			}

			// A null filter keeps every list, so the visible subset starts as all lists in sort
			// order.
			ApplyFilter(null);
		}
		/// <summary>
		/// Always returns null; callers read rows through the indexer or GetItemAt instead.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}
		public override object this[int position] { get { return _filteredSongLists.ElementAt(position); } }
		public override int Count { get { return _filteredSongLists.Count; } }
		public override long GetItemId(int position)
		{
			return position;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView; // re-use an existing view, if one is available
			if (view == null) // otherwise create a new one
				view = new SongListListViewItemControl(_activity);

			var songList = _filteredSongLists.ElementAt(position);

			((SongListListViewItemControl)view).Update((AdapterView.IOnItemClickListener)_activity, this, songList);

			return view;
		}
		public int GetSongListPosition(SongListViewModel songList)
		{
			// Returns -1 when the list is filtered out or absent.
			return _filteredSongLists.IndexOf(songList);
		}
		public object GetItemAt(int position)
		{
			// Positions past the end give null, but a negative position still makes ElementAt
			// throw ArgumentOutOfRangeException.
			if (position < _filteredSongLists.Count)
			{
				return _filteredSongLists.ElementAt(position);
			}
			else
			{
				return null;
			}
		}

		public void ReplaceContents(IEnumerable<SongListInfo> songLists)
        {
			var selectedSongListIds = new List<Guid>();
            if (_allowSelection)
            {
				// Ids are captured before the clear, because the old view models are discarded and
				// rebuilt from the new SongListInfo objects.
				selectedSongListIds = _songLists.Where(p => p.Selected).Select(p => p.SongList.Id).ToList();
			}				

			_songLists.Clear();
			AddContents(songLists);

			if (_allowSelection)
			{
                // preserve selections
				foreach (var songList in _songLists)
				{
					// A list keeps its selection only if one with the same Id was selected before;
					// for example, selected ids {A, B} and new lists A and C leave A selected and
					// C not.
					songList.Selected = selectedSongListIds.Contains(songList.SongList.Id);
				}
			}
		}
        public void AddContents(IEnumerable<SongListInfo> songLists)
		{			
			foreach (var songList in songLists)
			{
				// New rows take the current selection mode, so lists added while selection is on
				// can be ticked.
				_songLists.Add(new SongListViewModel(songList) { AllowSelection = _allowSelection });
			}

			ApplyFilter(_filterText);			
		}
		public void RemoveSongList(SongListInfo songList)
        {
			// Lists are matched by Name, and SingleOrDefault throws InvalidOperationException if
			// two lists share that name.
			var songListToRemove = _songLists.SingleOrDefault(p => p.SongList.Name == songList.Name);
			if (songListToRemove != null)
            {
				_songLists.Remove(songListToRemove);
				ApplyFilter(_filterText);
			}
        }
		public void ApplyFilter(string filterText)
		{			
			if (filterText != null)
            {
                // replace double spaces with single space in filter text
			    while(filterText.Contains("  "))
                {
					filterText = filterText.Replace("  ", " ");
				}
            }

			// Trimming and upper-casing here, and upper-casing each name below, makes the match
			// case-insensitive.
			_filterText = filterText != null ? filterText.Trim().ToUpper() : null;

            _filteredSongLists.Clear();
			foreach (var songList in _songLists)
			{
				// match by name
				if (string.IsNullOrEmpty(_filterText) || songList.SongList.Name.ToUpper().StartsWith(_filterText) ||
					songList.SongList.Name.ToUpper().Contains(_filterText))
				{
					_filteredSongLists.Add(songList);
				}
			}

			ApplySort(_sortSpec);
		}
		public void ApplySort(SongListSortSpec sortSpec)
        {
			_sortSpec = sortSpec;

			// sortSpec must not be null here; a SortMode with no case leaves the filtered order as
			// it is, though the view is still notified.
			switch (_sortSpec.SortMode)
			{
				case SongListSortMode.Name:
					
						if (_sortSpec.Ascending)
						{
							// Lists with the same name are ordered by song count, smallest first,
							// in both directions.
							_filteredSongLists = _filteredSongLists.OrderBy(p => p.SongList.Name).ThenBy(p => p.SongList.SongCount).ToList();
						}
						else
						{
							_filteredSongLists = _filteredSongLists.OrderByDescending(p => p.SongList.Name).ThenBy(p => p.SongList.SongCount).ToList();
						}						
					break;
				case SongListSortMode.SongCount:					

						if (_sortSpec.Ascending)
						{
							_filteredSongLists = _filteredSongLists.OrderBy(p => p.SongList.SongCount).ThenBy(p => p.SongList.Name).ToList();
						}
						else
						{
							_filteredSongLists = _filteredSongLists.OrderByDescending(p => p.SongList.SongCount).ThenBy(p => p.SongList.Name).ToList();
						}						
					break;
				case SongListSortMode.Duration:
					
						if (_sortSpec.Ascending)
						{
							_filteredSongLists = _filteredSongLists.OrderBy(p => p.SongList.Duration).ThenBy(p => p.SongList.Name).ToList();
						}
						else
						{
							_filteredSongLists = _filteredSongLists.OrderByDescending(p => p.SongList.Duration).ThenBy(p => p.SongList.Name).ToList();
						}						
					break;
			}

			NotifyDataSetChanged();
		}

		public void AllowSelection(bool allow)
		{
			_allowSelection = allow;

            // Switching the mode either way clears every selection, hidden lists included.
            foreach (var songList in _songLists)
            {
				songList.AllowSelection = _allowSelection;
				songList.Selected = false;
            }

			NotifyDataSetChanged();
		}

		public void SelectAll(bool select)
		{
			// Only visible lists change, so lists hidden by the filter keep their earlier
			// selection.
			foreach (var songList in _filteredSongLists)
			{
				songList.Selected = select;
			}

			NotifyDataSetChanged();
		}

		public bool AreAllSelected()
		{
			// True only when at least one list is visible and every visible list both allows
			// selection and is selected; an empty visible subset gives false.
			if (_filteredSongLists.Any())
			{
				if (_filteredSongLists.Any(p => p.AllowSelection == false) || _filteredSongLists.Any(p => p.Selected == false))
				{
					return false;
				}

				return true;
			}

			return false;
		}
		public bool AreAnySelected()
        {
			// Counts hidden lists too, so a selection made before filtering still counts.
			return _songLists.Any(p => p.Selected);
		}
		public IEnumerable<SongListViewModel> GetSelectedSongLists()
        {
			return _songLists.Where(p => p.Selected).ToList();
        }
	}
}
