// Part of the stand-in for the Android platform: options menus read from the app's menu XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace StandIn
{
	internal sealed class OptionsMenu : Java.Lang.Object, IMenu
	{
		internal readonly List<OptionsMenuItem> Items = new List<OptionsMenuItem>();

		public bool GroupDividerEnabled { get; private set; }

		public int Size()
		{
			return Items.Count;
		}

		public IMenuItem FindItem(int id)
		{
			return Items.Find(item => item.ItemId == id);
		}

		public void SetGroupDividerEnabled(bool groupDividerEnabled)
		{
			GroupDividerEnabled = groupDividerEnabled;
		}
	}

	internal sealed class OptionsMenuItem : Java.Lang.Object, IMenuItem
	{
		public OptionsMenuItem(int itemId, string title, bool checkable)
		{
			ItemId = itemId;
			// A missing title becomes an empty string here, where Android's getTitle gives null.
			Title = title ?? string.Empty;
			IsCheckable = checkable;
		}

		public int ItemId { get; }

		public string Title { get; }

		public Java.Lang.ICharSequence TitleFormatted
		{
			get { return new Java.Lang.String(Title); }
		}

		public bool IsCheckable { get; }

		public bool IsChecked { get; private set; }

		public bool IsVisible { get; private set; } = true;

		public View ActionView { get; internal set; }

		public IMenuItem SetChecked(bool @checked)
		{
			// Checking an item leaves the other items of its group as they were; in an Android
			// group with checkableBehavior single, checking one unchecks the rest.
			IsChecked = @checked;
			return this;
		}

		public IMenuItem SetVisible(bool visible)
		{
			IsVisible = visible;
			return this;
		}
	}

	/// <summary>
	/// Reads Resources/menu/&lt;Name&gt;.xml: &lt;menu&gt; with &lt;item android:id android:title android:checkable
	/// android:checked android:visible android:actionViewClass/&gt;, and &lt;group android:checkableBehavior&gt; holding items.
	/// </summary>
	internal static class MenuLoader
	{
		private const string AndroidNs = LayoutAttributes.AndroidNs;

		public static void Inflate(Context context, int menuRes, OptionsMenu menu)
		{
			var root = Host.Res.LoadXml(menuRes, out string file);
			AddItems(context, root, menu, false, Path.GetFileName(file));
		}

		private static void AddItems(Context context, XElement parent, OptionsMenu menu, bool groupCheckable, string where)
		{
			foreach (var element in parent.Elements())
			{
				if (element.Name.LocalName == "group")
				{
					string behavior = Get(element, "checkableBehavior");
					AddItems(context, element, menu, behavior == "single" || behavior == "all", where);
				}
				else if (element.Name.LocalName == "item")
				{
					var item = new OptionsMenuItem(ResolveId(element, where), Title(element, where), groupCheckable || Get(element, "checkable") == "true");
					item.SetChecked(Get(element, "checked") == "true");
					item.SetVisible(Get(element, "visible") != "false");
					string actionViewClass = Get(element, "actionViewClass");
					if (actionViewClass != null)
						item.ActionView = CreateActionView(context, actionViewClass, where);
					menu.Items.Add(item);
				}
			}
		}

		private static View CreateActionView(Context context, string className, string where)
		{
			var type = Inflation.ResolveType(className, where);
			var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Context) }, null);
			if (ctor == null)
				throw new InflateException(where + ": action view " + className + " has no (Context) constructor");
			return (View)ctor.Invoke(new object[] { context });
		}

		private static string Get(XElement element, string name)
		{
			return (string)element.Attribute(XName.Get(name, AndroidNs));
		}

		private static string Title(XElement element, string where)
		{
			string title = Get(element, "title");
			if (title != null && title.StartsWith("@string/", StringComparison.Ordinal))
				return Host.Res.GetString(title.Substring(8)) ?? throw new InflateException(where + ": " + title + " is not in Resources/values");
			return ResourceTable.Unescape(title);
		}

		private static int ResolveId(XElement element, string where)
		{
			string value = Get(element, "id");
			if (value == null)
				return 0;
			string name = value.StartsWith("@+id/", StringComparison.Ordinal) ? value.Substring(5)
				: value.StartsWith("@id/", StringComparison.Ordinal) ? value.Substring(4) : null;
			int? id = name == null ? null : Host.Res.Find("Id", name);
			if (id == null)
				throw new InflateException(where + ": android:id \"" + value + "\": the app's designer has no such id");
			return id.Value;
		}
	}
}
