using System;

using Android.Content;
using Android.Util;
using Android.Widget;

namespace Zaldevex
{
	/// <summary>
	/// A single artist list item for an artist list adapter
	/// </summary>
	internal class ArtistListViewItemControl : LinearLayout
	{
		/// <summary>
		/// Artist
		/// </summary>
		public Artist Artist { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public ArtistListViewItemControl(Context ctx) : base(ctx)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ArtistListViewItemControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ArtistListViewItemControl(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		/// <summary>
		/// Update the control
		/// </summary>
		public void Update(IArtistClickedHandler artistClickedHandler, Artist artist)
		{
			// Layout and click hookup happen on the first Update only. The handler passed then is
			// kept for the row's life, and later ones are ignored.
			if (_lblArtist == null)
			{
				Inflate(this.Context, Resource.Layout.ListViewItemArtist, this);

				_lblArtist = FindViewById<TextView>(Resource.Id._lblArtist);
				_lblSongCount = FindViewById<TextView>(Resource.Id._lblSongCount);

				// The handler reads Artist at click time, so a reused row reports the artist from
				// its latest Update.
				Click += ArtistListViewItemControl_Click;

				_artistClickedHandler = artistClickedHandler;
			}

			this.Artist = artist;

			// Names over 30 characters become their first 26 plus " ...", which is 30 in all.
			if (artist.Name.Length > 30)
			{
				_lblArtist.Text = artist.Name.Substring(0, 26) + " ...";
			}
			else
			{
				_lblArtist.Text = artist.Name;
			}

			_lblSongCount.Text = string.Format("{0}", artist.SongCount);
		}

		/// <summary>
		/// Handle an click event
		/// </summary>
		private void ArtistListViewItemControl_Click(object sender, System.EventArgs e)
		{
			if (_artistClickedHandler != null) _artistClickedHandler.OnArtistClicked(this.Artist);
		}

		private IArtistClickedHandler _artistClickedHandler;

		private TextView _lblArtist;
		private TextView _lblSongCount;
	}
}
