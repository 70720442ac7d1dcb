/*
 * A spinner adapter that shows capo labels as coloured text views. In the closed spinner, item 0
 * is drawn goldenrod and every other item green. In the drop-down, all rows are goldenrod except
 * the row at SelectedCapoPosition, which is green unless it is 0. Item ids are positions and
 * GetItem returns null, so callers identify items by position.
 */
using Android.Content;
using Android.Widget;
using System.Collections.Generic;
using Android.Views;
using Android.Graphics;

namespace Zaldevex   {
	class CapoSpinnerAdapter : BaseAdapter	{

		#region Public Properties

		/// <summary>
		/// Read only by GetDropDownView to decide which row is drawn green; the owner keeps it up
		/// to date.
		/// </summary>
		public int SelectedCapoPosition	
		{ 
			get;
			set;
		}

		#endregion
   
		/// <summary>
		/// Labels are copied in, so later changes to the caller's collection don't show in the
		/// spinner.
		/// </summary>
		public CapoSpinnerAdapter(Context context, IEnumerable<string> capoItems)	{

			_context = context;
			_capoItems.Clear ();
			_capoItems.AddRange (capoItems);
		}

		#region Public Overrides

		public override int Count	{

			get	{
				return _capoItems.Count;
			}
		}

		public override Java.Lang.Object GetItem(int position)	{
			return null;
		}

		public override long GetItemId(int position)	{
			return position;
		}

		/// <summary>
		/// Reuses convertView when one is passed and assumes the inflated layout root is a
		/// TextView.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)	{

			View view = convertView;
		
			if (view == null)
				view = View.Inflate (_context, Resource.Layout.CapoSpinnerItem, null);
			((TextView)view).Text = _capoItems [position];

			var firstItemColor = "#DAA520"; // GoldenRod
			var regularItemColor = "#7fff00";

			((TextView)view).SetTextColor(Color.ParseColor(position == 0 ? firstItemColor : regularItemColor));

			return view;
		}

		public override View GetDropDownView(int position, View convertView, ViewGroup parent)	{

			View view = convertView;
		
			if (view == null)
				view = View.Inflate (_context, Resource.Layout.CapoSpinnerItem, null);
			((TextView)view).Text = _capoItems [position];

			var firstItemColor = "#DAA520"; // GoldenRod
			var regularItemColor = "#7fff00";

			((TextView)view).SetTextColor(Color.ParseColor(firstItemColor));
			// With SelectedCapoPosition 3, row 3 turns green and the rest stay goldenrod; with 0,
			// every row stays goldenrod.
			if (position == SelectedCapoPosition && position != 0)	{
				((TextView)view).SetTextColor(Color.ParseColor(regularItemColor));
			}

			return view;
		}
		#endregion

		#region Data Members

		private Context	_context;
		private List<string> _capoItems = new List<string>();

		#endregion
	}
}
