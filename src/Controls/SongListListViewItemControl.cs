using System;

using Android.Content;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
	/// <summary>
	/// A single song list item for a song lists adapter
	/// </summary>
	internal class SongListListViewItemControl : LinearLayout
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SongListListViewItemControl(Context ctx) : base(ctx)
		{
		}

		/// <summary>
		/// Update the control
		/// </summary>
		public void Update(AdapterView.IOnItemClickListener itemClickListener, SongListsAdapter adapter, SongListViewModel songList)
		{
			// Inflated and hooked up once. Listener, adapter and list are replaced on every
			// Update, so a reused row reports its current list.
			if (_lblListName == null)
			{
				Inflate(this.Context, Resource.Layout.ListViewItemSongList, this);

				_lblListName = FindViewById<TextView>(Resource.Id._lblListName);
				_lblSongCount = FindViewById<TextView>(Resource.Id._lblSongCount);
				_lblDuration = FindViewById<TextView>(Resource.Id._lblDuration);
				_chkSelect = FindViewById<CheckBox>(Resource.Id._chkSelect);
				// A tap on the check box is handled like a tap on the row.
				_chkSelect.Click += SongListListViewItemControl_Click;

				Click += SongListListViewItemControl_Click;
			}

			_itemClickListener = itemClickListener;
			_adapter = adapter;
			_songList = songList;

			SongListInfo info = songList.SongList;

			// The selected background shows only when selection is allowed.
			bool selected = songList.AllowSelection && songList.Selected;
			SetBackgroundResource(selected ? Resource.Drawable.SelectedListViewItemBackground : Resource.Drawable.StandardListViewItemBackground);

			_lblListName.Text = info.Name;
			_lblSongCount.Text = string.Format("{0} {1}", info.SongCount, info.SongCount == 1 ? "song" : "songs");
			_lblDuration.Text = FormatDuration(info.Duration);

			_chkSelect.Visibility = songList.AllowSelection ? ViewStates.Visible : ViewStates.Gone;
			_chkSelect.Checked = songList.Selected;
		}

		/// <summary>
		/// Format a duration in seconds as m:ss, or h:mm:ss from an hour on
		/// </summary>
		private static string FormatDuration(int seconds)
		{
			// Examples: 125 s gives "2:05", and 3725 s gives "1:02:05".
			if (seconds >= 3600)
			{
				return string.Format("{0}:{1:00}:{2:00}", seconds / 3600, (seconds % 3600) / 60, seconds % 60);
			}

			return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
		}

		/// <summary>
		/// Handle a click on the row or its check box: the listener gets this row's position
		/// </summary>
		private void SongListListViewItemControl_Click(object sender, EventArgs e)
		{
			if (_itemClickListener == null) return;

			// The position is looked up from the adapter at click time, not stored. It is passed
			// as both position and id, with no parent view.
			int position = _adapter.GetSongListPosition(_songList);
			_itemClickListener.OnItemClick(null, this, position, position);
		}

		private AdapterView.IOnItemClickListener _itemClickListener;
		private SongListsAdapter _adapter;
		private SongListViewModel _songList;

		private TextView _lblListName;
		private TextView _lblSongCount;
		private TextView _lblDuration;
		private CheckBox _chkSelect;
	}
}
