// Part of the stand-in for the Android platform: the app's resources: names and ids from its designer (R), files under ResourceRoot/Resources, and its manifest.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.Res;

namespace StandIn
{
	internal sealed class ResourceTable
	{
		private static readonly Dictionary<string, string> Folders = new Dictionary<string, string>
		{
			{ "Animation", "anim" },
			{ "Animator", "animator" },
			{ "Drawable", "drawable" },
			{ "Layout", "layout" },
			{ "Menu", "menu" },
			{ "Mipmap", "mipmap" },
			{ "Raw", "raw" },
			{ "Xml", "xml" }
		};

		private readonly Dictionary<string, Dictionary<string, int>> _byType = new Dictionary<string, Dictionary<string, int>>();
		private readonly Dictionary<int, (string Type, string Name)> _byId = new Dictionary<int, (string, string)>();
		private readonly ConcurrentDictionary<string, XElement> _xml = new ConcurrentDictionary<string, XElement>();
		private Dictionary<string, string> _strings;

		private ResourceTable(string root)
		{
			Root = root;
		}

		public string Root { get; }

		public static ResourceTable Empty(string root)
		{
			return new ResourceTable(root);
		}

		/// <summary>Reads every const int of the designer's nested classes (Layout, Id, Menu, Animation, Drawable, ...).</summary>
		public static ResourceTable FromDesigner(Type designer, string root)
		{
			var table = new ResourceTable(root);
			foreach (var nested in designer.GetNestedTypes(BindingFlags.Public))
			{
				if (nested.Name == "Styleable")
					continue;
				var names = new Dictionary<string, int>();
				table._byType[nested.Name] = names;
				foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					if (field.IsLiteral && field.FieldType == typeof(int))
					{
						int id = (int)field.GetRawConstantValue();
						names[field.Name] = id;
						table._byId[id] = (nested.Name, field.Name);
					}
				}
			}
			return table;
		}

		public int? Find(string type, string name)
		{
			return _byType.TryGetValue(type, out var names) && names.TryGetValue(name, out int id) ? id : (int?)null;
		}

		public string NameOf(int id)
		{
			return _byId.TryGetValue(id, out var entry) ? entry.Name : null;
		}

		public string TypeOf(int id)
		{
			return _byId.TryGetValue(id, out var entry) ? entry.Type : null;
		}

		/// <summary>The file of a layout, menu, animation or drawable: Resources/&lt;folder&gt;[-qualifier]/&lt;Name&gt;.*, or null.</summary>
		public string FindFile(int id)
		{
			if (!_byId.TryGetValue(id, out var entry) || !Folders.TryGetValue(entry.Type, out string folder))
				return null;
			string resources = Path.Combine(Root, "Resources");
			if (!Directory.Exists(resources))
				return null;
			var exact = Path.Combine(resources, folder);
			// The unqualified folder comes first, then qualified ones in the order the directory
			// lists them; Android instead picks the folder whose qualifiers best match the device
			// configuration.
			var folders = Directory.GetDirectories(resources)
				.Where(d => Path.GetFileName(d) == folder || Path.GetFileName(d).StartsWith(folder + "-", StringComparison.Ordinal))
				.OrderBy(d => d == exact ? 0 : 1);
			foreach (var dir in folders)
			{
				foreach (var file in Directory.GetFiles(dir))
				{
					string name = Path.GetFileName(file);
					int dot = name.IndexOf('.');
					if ((dot < 0 ? name : name.Substring(0, dot)) == entry.Name)
						return file;
				}
			}
			return null;
		}

		/// <summary>The resource's file; throws Resources.NotFoundException, as Android does, when the id or the file is missing.</summary>
		public string RequireFile(int id)
		{
			string file = FindFile(id);
			if (file != null)
				return file;
			if (!_byId.TryGetValue(id, out var entry))
				throw new Resources.NotFoundException(string.Format("Resource ID #0x{0:x8}: not in the app's designer", id));
			Folders.TryGetValue(entry.Type, out string folder);
			throw new Resources.NotFoundException(string.Format("Resource ID #0x{0:x8} ({1}/{2}): no file Resources/{3}/{2}.* under {4}",
				id, entry.Type, entry.Name, folder ?? entry.Type.ToLowerInvariant(), Root));
		}

		public XElement LoadXml(int id, out string file)
		{
			file = RequireFile(id);
			return _xml.GetOrAdd(file, f => XDocument.Load(f).Root);
		}

		/// <summary>A string of Resources/values/*.xml (&lt;string name="..."&gt;), or null.</summary>
		public string GetString(string name)
		{
			if (_strings == null)
			{
				var strings = new Dictionary<string, string>();
				// Only the unqualified values folder is read; Android prefers a values-<qualifier>
				// folder that matches the device's locale or configuration.
				string values = Path.Combine(Root, "Resources", "values");
				if (Directory.Exists(values))
				{
					foreach (var file in Directory.GetFiles(values, "*.xml"))
					{
						foreach (var element in XDocument.Load(file).Root.Elements("string"))
							strings[(string)element.Attribute("name") ?? string.Empty] = Unescape(element.Value);
					}
				}
				_strings = strings;
			}
			return _strings.TryGetValue(name, out string value) ? value : null;
		}

		/// <summary>Android's escapes in resource text: \n, \t, \', \", \\.</summary>
		public static string Unescape(string text)
		{
			if (text == null || text.IndexOf('\\') < 0)
				return text;
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					char next = text[++i];
					sb.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}

	/// <summary>What the host reads of AndroidManifest.xml.</summary>
	internal sealed class Manifest
	{
		private const string AndroidNs = "http://schemas.android.com/apk/res/android";

		public string Package { get; private set; } = string.Empty;

		public int VersionCode { get; private set; }

		public string VersionName { get; private set; } = string.Empty;

		public string Label { get; private set; } = string.Empty;

		public static Manifest Load(string root, ResourceTable res, bool required)
		{
			string file = Path.Combine(root, "AndroidManifest.xml");
			if (!File.Exists(file))
			{
				if (required)
					throw new FileNotFoundException("The app's AndroidManifest.xml is not in the resource root " + root, file);
				return new Manifest();
			}
			var manifest = XDocument.Load(file).Root;
			var application = manifest.Element("application");
			string label = (string)application?.Attribute(XName.Get("label", AndroidNs)) ?? string.Empty;
			if (label.StartsWith("@string/", StringComparison.Ordinal))
				label = res.GetString(label.Substring("@string/".Length)) ?? label;
			int.TryParse((string)manifest.Attribute(XName.Get("versionCode", AndroidNs)), out int versionCode);
			return new Manifest
			{
				Package = (string)manifest.Attribute("package") ?? string.Empty,
				VersionCode = versionCode,
				VersionName = (string)manifest.Attribute(XName.Get("versionName", AndroidNs)) ?? string.Empty,
				Label = label
			};
		}
	}
}
