// Part of the stand-in for the Android platform: the screen as text, for a person, a test or the example.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace StandIn
{
	public static partial class Host
	{
		private const int MaxRows = 40;
		private static int _toastsSeen;
		private static int _spokenSeen;
		private static int _intentsSeen;

		/// <summary>
		/// The screen as text: the activity's title (and subtitle), each shown view in tree order with its id name and
		/// its text or state (a list's rows indented under it, one line a row), the options menu's shown items, the
		/// shown dialog, and the toasts and spoken text since the last Describe.
		/// </summary>
		public static string Describe()
		{
			var sb = new StringBuilder();
			var activity = CurrentActivity;
			if (activity == null)
			{
				sb.AppendLine("(no activity: the app has closed)");
			}
			else
			{
				var bar = activity.ActionBar;
				sb.Append("== ").Append(bar.Title);
				if (!string.IsNullOrEmpty(bar.Subtitle))
					sb.Append(" — ").Append(bar.Subtitle);
				sb.Append(" ==  (").Append(activity.GetType().Name).Append(bar.HomeAsUp ? ", Up" : string.Empty).AppendLine(")");
				DescribeTree(activity.Content, sb, 0);
				var items = activity.OptionsMenu?.Items.Where(i => i.IsVisible).ToList();
				if (items != null && items.Count > 0)
					sb.Append("menu: ").AppendLine(string.Join(", ", items.Select(MenuItemText)));
			}
			var dialog = CurrentDialog;
			if (dialog != null)
			{
				sb.AppendLine("-- dialog --");
				DescribeTree(dialog.Window, sb, 1);
			}
			var toasts = Toasts;
			for (; _toastsSeen < toasts.Count; _toastsSeen++)
				sb.Append("toast: \"").Append(toasts[_toastsSeen]).AppendLine("\"");
			var spoken = Spoken;
			for (; _spokenSeen < spoken.Count; _spokenSeen++)
				sb.Append("spoken: \"").Append(spoken[_spokenSeen]).AppendLine("\"");
			var intents = StartedIntents;
			for (; _intentsSeen < intents.Count; _intentsSeen++)
				sb.Append("started: ").AppendLine(intents[_intentsSeen].ToString());
			return sb.ToString();
		}

		private static string MenuItemText(OptionsMenuItem item)
		{
			string text = (IdName(item.ItemId) ?? "-") + " \"" + item.Title + "\"";
			if (item.IsCheckable)
				text += item.IsChecked ? " [x]" : " [ ]";
			if (item.ActionView is SearchView search && !search.Iconified)
				text += " (search \"" + search.Query + "\")";
			return text;
		}

		private static void DescribeTree(View view, StringBuilder sb, int indent)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			string line = Token(view, true);
			if (line != null)
				sb.Append(' ', indent * 2).AppendLine(line);
			if (view is RecyclerView || view is ListView)
			{
				var rows = ((ViewGroup)view).Children;
				for (int i = 0; i < rows.Count && i < MaxRows; i++)
				{
					var parts = new List<string>();
					RowTokens(rows[i], parts);
					sb.Append(' ', indent * 2 + 2).Append('[').Append(i).Append("] ").AppendLine(string.Join("  ", parts));
				}
				if (rows.Count > MaxRows)
					sb.Append(' ', indent * 2 + 2).Append("... ").Append(rows.Count - MaxRows).AppendLine(" more rows");
			}
			else if (view is ViewGroup group && !(view is AbsSpinner))
			{
				foreach (var child in group.Children)
					DescribeTree(child, sb, indent);
			}
		}

		private static void RowTokens(View view, List<string> parts)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			string token = Token(view, false);
			if (token != null && token != IdName(view.Id))
				parts.Add(token);
			if (view is ViewGroup group && !(view is AbsSpinner))
			{
				foreach (var child in group.Children)
					RowTokens(child, parts);
			}
		}

		/// <summary>One view: its id name (or type), its text or state; null for an unnamed view with nothing to show.</summary>
		private static string Token(View view, bool withType)
		{
			string name = IdName(view.Id);
			string type = view.GetType().Name;
			string head = name == null ? type : withType ? name + " " + type : name;
			string text;
			switch (view)
			{
				case AbsSpinner spinner:
					string selected = (spinner.SelectedView as TextView)?.Text;
					text = head + " \"" + selected + "\" (" + (spinner.SelectedItemPosition + 1) + " of " + (spinner.Adapter?.Count ?? 0) + ")";
					break;
				case CompoundButton button:
					text = head + (button.Checked ? " [x]" : " [ ]") + " \"" + button.Text + "\"";
					break;
				case EditText edit:
					text = head + " \"" + edit.Text + "\"" + (edit.Text.Length == 0 && edit.Hint != null ? " (hint \"" + edit.Hint + "\")" : string.Empty);
					break;
				case TextView label:
					if (name == null && label.Text.Length == 0)
						return null;
					text = head + " \"" + label.Text + "\"" + Image(label.Background);
					break;
				case ImageView image:
					text = name == null ? null : head + Image(image.Drawable ?? image.Background);
					break;
				case RecyclerView list:
					text = head + " (" + list.ChildCount + " rows)";
					break;
				case ListView list:
					text = head + " (" + list.ChildCount + " rows)";
					break;
				case ScrollView scroll when name != null:
					text = head + " (scrolled " + scroll.ScrollY + " of " + scroll.MaxScrollY + ")";
					break;
				case WebView web:
					text = head + " " + web.Url;
					break;
				case SearchView search when name != null:
					text = head + (search.Iconified ? string.Empty : " (search \"" + search.Query + "\")");
					break;
				default:
					if (name == null)
						return null;
					text = head;
					break;
			}
			if (text == null)
				return null;
			text = text.Replace("\n", "\\n");
			return view.Enabled ? text : text + " (disabled)";
		}

		private static string Image(Android.Graphics.Drawables.Drawable drawable)
		{
			return drawable is Android.Graphics.Drawables.ResourceDrawable resource ? " (" + resource.Name + ")" : string.Empty;
		}
	}
}
