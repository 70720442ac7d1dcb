/*
 * A RecyclerView adapter that keeps the full list of artists plus a filtered, sorted copy that the
 * view displays. Every change to the contents runs ApplyFilter, which in turn runs ApplySort, and
 * ApplySort always calls NotifyDataSetChanged. Because of that chain the visible rows always match
 * the current filter text and sort spec, and every position refers to the filtered copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Zaldevex.Utility;

namespace Zaldevex   {

	class ArtistsAdapter : RecyclerView.Adapter	{

		#region ViewHolder

		public class ViewHolder : RecyclerView.ViewHolder	{
	        public ViewHolder(View itemView) : base (itemView)	{

	        }
	    }

		#endregion
   
		public ArtistsAdapter(IArtistClickedHandler artistClickedHandler, IEnumerable<Artist> artists, ArtistSortSpec sortSpec)	{
			
			_artistClickedHandler	= artistClickedHandler;
			_artists 	= new List<Artist>(artists);
			// The sort spec is copied rather than shared, and filtering with null starts the
			// adapter with every artist shown.
			_sortSpec 	= new ArtistSortSpec (sortSpec);

			ApplyFilter (null);
		}

		#region Public Overrides

		public override int ItemCount	{

			get	{
				return _filteredArtists.Count;
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)	{
			return new ViewHolder(new ArtistListViewItemControl (parent.Context));
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)	{

			// Positions index the filtered, sorted list, not the full one.
			var artist = _filteredArtists.ElementAt(position);

			var artistControl = (ArtistListViewItemControl)holder.ItemView;
			artistControl.Update (_artistClickedHandler, artist);

		}

		#endregion

		#region Public Methods

		public Artist GetArtist(int position)	{
			return _filteredArtists.ElementAt (position);
		}

		public void ReplaceContents(IEnumerable<Artist> artists)	{

			_artists.Clear();
			_artists.AddRange (artists);

			ApplyFilter (_filterText);
		}

		public void AddContents(IEnumerable<Artist> artists)	{

			_artists.AddRange (artists);

			ApplyFilter (_filterText);
		}

		public void ApplyFilter(string filterText)	{

			// Runs of spaces are collapsed and the text is trimmed and uppercased, so "  the
			// beat " becomes "THE BEAT".
			if (filterText != null)	{
				while (filterText.Contains ("  "))	{
					filterText = filterText.Replace ("  ", " ");
				}
			}
			_filterText = filterText == null ? null : filterText.Trim ().ToUpper ();

			_filteredArtists.Clear();

			foreach (var artist in _artists)	{

				// Both sides are compared in uppercase; null or empty filter text keeps every
				// artist.
				if (string.IsNullOrEmpty(_filterText) || artist.Name.ToUpper().StartsWith(_filterText) || artist.Name.ToUpper().Contains(_filterText))
					_filteredArtists.Add(artist);
			}

			ApplySort (_sortSpec);
		}

		public void ApplySort(ArtistSortSpec sortSpec)	{

			_sortSpec = sortSpec;

			// Any other sort mode leaves the filtered rows in the order of the full list, which is
			// also the order used for ties.
			switch (_sortSpec.SortMode)	{

				default:
					break;

				case ArtistSortMode.Name:

					if (_sortSpec.Ascending)	{
						// In both modes ties are broken ascending, even when the main key sorts
						// descending.
						_filteredArtists = _filteredArtists.OrderBy (p => p.Name).ThenBy (p => p.SongCount).ToList ();
					}
					else	{
						_filteredArtists = _filteredArtists.OrderByDescending (p => p.Name).ThenBy (p => p.SongCount).ToList ();
					}
					break;

				case ArtistSortMode.SongCount:

					if (_sortSpec.Ascending)	{
						_filteredArtists = _filteredArtists.OrderBy (p => p.SongCount).ThenBy (p => p.Name).ToList ();
					}
					else	{
						_filteredArtists = _filteredArtists.OrderByDescending (p => p.SongCount).ThenBy (p => p.Name).ToList ();
					}
					break;
			} 

			// Always notifies, so callers of ApplyFilter get the refresh through this call.
			NotifyDataSetChanged();
		}

		#endregion

		#region Data Members

		private IArtistClickedHandler	_artistClickedHandler;
	
		/// <summary>
		/// Stored already normalised, so ReplaceContents and AddContents can reapply the same
		/// filter.
		/// </summary>
		private string	_filterText;
		private List<Artist>	_artists = new List<Artist>();
		private List<Artist>	_filteredArtists = new List<Artist> ();

		protected ArtistSortSpec _sortSpec;

		#endregion
	}
}
