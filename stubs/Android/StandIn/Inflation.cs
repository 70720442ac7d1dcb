// Part of the stand-in for the Android platform: layout inflation from the app's layout XML (standard Android XML).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace StandIn
{
	/// <summary>
	/// Builds views from Resources/layout/&lt;Name&gt;.xml. An element name without a dot is a framework widget
	/// (Android.Widget, Android.Views, Android.Webkit); a dotted name is a stand-in type of that full name
	/// (android.support.v7.widget.RecyclerView, refractored.fab.FloatingActionButton,
	/// androidx.cardview.widget.CardView, android.widget.SearchView) or else an app type of that full name,
	/// built through its (Context, IAttributeSet) constructor. &lt;merge&gt; and &lt;include layout="@layout/Name"/&gt; are supported.
	/// </summary>
	internal static class Inflation
	{
		private static readonly string[] FrameworkNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };
		private static readonly ConcurrentDictionary<string, Type> Types = new ConcurrentDictionary<string, Type>();
		/// <summary>
		/// &lt;requestFocus/&gt; and &lt;tag/&gt; are skipped without effect here; on Android the
		/// first gives focus to the enclosing view and the second sets a keyed tag on it.
		/// </summary>
		private static readonly string[] Ignored = { "requestFocus", "tag" };

		public static void Reset()
		{
			Types.Clear();
		}

		public static View Inflate(Context context, int layoutId, ViewGroup root, bool attachToRoot)
		{
			var element = Host.Res.LoadXml(layoutId, out string file);
			string where = Path.GetFileName(file);
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
					throw new InflateException(where + ": <merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				AddChildren(context, element, root, where);
				return root;
			}
			var view = Create(context, element, where);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			// When attachToRoot is false the root is not used at all here; Android still takes the
			// returned view's layout parameters from it.
			return view;
		}

		private static View Create(Context context, XElement element, string where)
		{
			var type = ResolveType(element.Name.LocalName, where);
			var attrs = new LayoutAttributes(element, where);
			var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
				new[] { typeof(Context), typeof(IAttributeSet) }, null);
			if (ctor == null)
				throw new InflateException(where + ": Error inflating class " + element.Name.LocalName + ": it has no (Context, IAttributeSet) constructor");
			View view;
			try
			{
				view = (View)ctor.Invoke(new object[] { context, attrs });
			}
			catch (TargetInvocationException ex) when (ex.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				throw;
			}
			if (element.Elements().Any(e => !Ignored.Contains(e.Name.LocalName)))
			{
				if (!(view is ViewGroup group))
					throw new InflateException(where + ": " + element.Name.LocalName + " is not a ViewGroup and cannot hold child views");
				AddChildren(context, element, group, where);
			}
			return view;
		}

		private static void AddChildren(Context context, XElement element, ViewGroup parent, string where)
		{
			foreach (var child in element.Elements())
			{
				string name = child.Name.LocalName;
				if (Ignored.Contains(name))
					continue;
				if (name == "include")
					Include(context, child, parent, where);
				else
					parent.AddView(Create(context, child, where));
			}
		}

		private static void Include(Context context, XElement include, ViewGroup parent, string where)
		{
			string layout = (string)include.Attribute("layout") ?? string.Empty;
			const string prefix = "@layout/";
			int? id = layout.StartsWith(prefix, StringComparison.Ordinal) ? Host.Res.Find("Layout", layout.Substring(prefix.Length)) : null;
			if (id == null)
				throw new InflateException(where + ": <include layout=\"" + layout + "\"/> names no layout of the app's designer");
			var element = Host.Res.LoadXml(id.Value, out string file);
			string included = Path.GetFileName(file);
			if (element.Name.LocalName == "merge")
			{
				AddChildren(context, element, parent, included);
				return;
			}
			var view = Create(context, element, included);
			var attrs = new LayoutAttributes(include, where);
			// Copies the include tag's id, visibility and enabled state onto the included view;
			// Android copies only the id, the visibility and the layout_* attributes from
			// <include>.
			attrs.ApplyToView(view);
			parent.AddView(view);
		}

		/// <summary>The view type an XML element (or android:actionViewClass) names.</summary>
		public static Type ResolveType(string name, string where)
		{
			var type = Types.GetOrAdd(name, Lookup);
			if (type == null)
			{
				Types.TryRemove(name, out _);
				throw new InflateException(where + ": Error inflating class " + name + ": no such view type");
			}
			return type;
		}

		private static Type Lookup(string name)
		{
			var views = typeof(View).Assembly.GetTypes().Where(t => t.IsPublic || t.IsNestedPublic).Where(IsViewType);
			if (name.IndexOf('.') < 0)
				return views.FirstOrDefault(t => t.Name == name && FrameworkNamespaces.Contains(t.Namespace));
			// Dotted names are matched ignoring case here; Android loads the class by exactly the
			// name written.
			var own = views.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
			if (own != null)
				return own;
			return Host.AppAssembly?.GetTypes().FirstOrDefault(t => IsViewType(t) && string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
		}

		private static bool IsViewType(Type t)
		{
			return !t.IsAbstract && typeof(View).IsAssignableFrom(t);
		}
	}

	/// <summary>
	/// An element's attributes, as the views' (Context, IAttributeSet) constructors see them. Read: android:id,
	/// android:text, android:hint, android:visibility, android:checked, android:enabled, android:orientation.
	/// </summary>
	internal sealed class LayoutAttributes : Java.Lang.Object, IAttributeSet
	{
		public const string AndroidNs = "http://schemas.android.com/apk/res/android";

		private readonly XElement _element;
		private readonly string _where;

		public LayoutAttributes(XElement element, string where)
		{
			_element = element;
			_where = where;
		}

		public int AttributeCount
		{
			get { return _element.Attributes().Count(a => !a.IsNamespaceDeclaration); }
		}

		public string GetAttributeName(int index)
		{
			return _element.Attributes().Where(a => !a.IsNamespaceDeclaration).ElementAt(index).Name.LocalName;
		}

		public string GetAttributeValue(int index)
		{
			return _element.Attributes().Where(a => !a.IsNamespaceDeclaration).ElementAt(index).Value;
		}

		public string GetAttributeValue(string namespaceUri, string name)
		{
			var attribute = namespaceUri == null
				? _element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)
				: _element.Attribute(XName.Get(name, namespaceUri));
			return attribute?.Value;
		}

		private string Get(string name)
		{
			return GetAttributeValue(AndroidNs, name);
		}

		public void ApplyToView(View view)
		{
			string id = Get("id");
			if (id != null)
				view.Id = ResolveId(id);
			switch (Get("visibility"))
			{
				case "visible":
					view.Visibility = ViewStates.Visible;
					break;
				case "invisible":
					view.Visibility = ViewStates.Invisible;
					break;
				case "gone":
					view.Visibility = ViewStates.Gone;
					break;
			}
			string enabled = Get("enabled");
			if (enabled != null)
				view.Enabled = enabled == "true";
		}

		public void ApplyToText(TextView view)
		{
			string text = Get("text");
			if (text != null)
				view.Text = ResolveText(text);
			string hint = Get("hint");
			if (hint != null)
				view.Hint = ResolveText(hint);
		}

		public void ApplyToCompound(CompoundButton view)
		{
			if (Get("checked") == "true")
				view.Checked = true;
		}

		public void ApplyToLinear(LinearLayout view)
		{
			switch (Get("orientation"))
			{
				case "vertical":
					view.Orientation = Orientation.Vertical;
					break;
				case "horizontal":
					view.Orientation = Orientation.Horizontal;
					break;
			}
		}

		private int ResolveId(string value)
		{
			string name = value.StartsWith("@+id/", StringComparison.Ordinal) ? value.Substring(5)
				: value.StartsWith("@id/", StringComparison.Ordinal) ? value.Substring(4) : null;
			if (name != null)
			{
				int? id = Host.Res.Find("Id", name);
				if (id == null)
					throw new InflateException(_where + ": android:id \"" + value + "\": the app's designer has no id " + name);
				return id.Value;
			}
			if (value.StartsWith("@android:id/", StringComparison.Ordinal))
			{
				var field = typeof(Android.Resource.Id).GetFields().FirstOrDefault(f => string.Equals(f.Name, value.Substring(12), StringComparison.OrdinalIgnoreCase));
				if (field != null)
					return (int)field.GetRawConstantValue();
			}
			throw new InflateException(_where + ": android:id \"" + value + "\" is not an id");
		}

		private string ResolveText(string value)
		{
			if (value.StartsWith("@string/", StringComparison.Ordinal))
			{
				return Host.Res.GetString(value.Substring(8))
					?? throw new InflateException(_where + ": " + value + " is not in Resources/values");
			}
			return ResourceTable.Unescape(value);
		}
	}
}
