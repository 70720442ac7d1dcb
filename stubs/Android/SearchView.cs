// Part of the stand-in for the Android platform: Android.Widget.SearchView (the options menu's search action view).
using Android.Content;
using Android.Util;

namespace Android.Widget
{
	public class SearchView : LinearLayout
	{
		private IOnQueryTextListener _listener;

		public SearchView(Context context) : base(context)
		{
		}

		public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public interface IOnQueryTextListener
		{
			bool OnQueryTextChange(string newText);

			bool OnQueryTextSubmit(string query);
		}

		public bool Iconified { get; set; } = true;

		public string Query { get; private set; } = string.Empty;

		public string QueryHint { get; private set; }

		public int MaxWidth { get; private set; }

		public void SetQueryHint(string hint)
		{
			QueryHint = hint;
		}

		public void SetMaxWidth(int maxpixels)
		{
			MaxWidth = maxpixels;
		}

		public void SetOnQueryTextListener(IOnQueryTextListener listener)
		{
			_listener = listener;
		}

		/// <summary>Sets the query text; the listener hears of the change, and of a submit when asked.</summary>
		public void SetQuery(string query, bool submit)
		{
			Query = query ?? string.Empty;
			_listener?.OnQueryTextChange(Query);
			if (submit)
				_listener?.OnQueryTextSubmit(Query);
		}

		public void OnActionViewExpanded()
		{
			Iconified = false;
		}

		/// <summary>Clears the query and collapses back to the icon.</summary>
		public void OnActionViewCollapsed()
		{
			SetQuery(string.Empty, false);
			Iconified = true;
		}
	}
}
