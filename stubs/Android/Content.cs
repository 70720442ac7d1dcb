// Part of the stand-in for the Android platform: Android.Content (Context, Intent, dialogs' interface), .PM (package info) and .Res (resources, assets).
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using StandIn;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";

		protected Context()
		{
		}

		protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual Context ApplicationContext
		{
			get { return Android.App.Application.Context; }
		}

		public virtual Resources Resources
		{
			get { return Resources.System; }
		}

		public virtual AssetManager Assets
		{
			get { return AssetManager.Instance; }
		}

		public virtual PackageManager PackageManager
		{
			get { return PackageManager.Instance; }
		}

		public virtual string PackageName
		{
			get { return Host.Manifest.Package; }
		}

		/// <summary>The app's private files folder (Host.FilesDir), created on demand.</summary>
		public virtual Java.IO.File FilesDir
		{
			get { return new Java.IO.File(Host.EnsureFolder(Host.FilesDir)); }
		}

		/// <summary>The app's external files folder: a folder "external" beside FilesDir, created on demand.</summary>
		public virtual Java.IO.File GetExternalFilesDir(string type)
		{
			string root = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Host.FilesDir).TrimEnd('/', '\\')), "external");
			string folder = type == null ? root : System.IO.Path.Combine(root, type);
			return new Java.IO.File(Host.EnsureFolder(folder));
		}

		public virtual Java.Lang.Object GetSystemService(string name)
		{
			// Only these two names are served, each call giving a new manager, and any other name
			// gives null. Android returns the system's service for each of its many known names.
			switch (name)
			{
				case ConnectivityService:
					return new ConnectivityManager();
				case InputMethodService:
					return new InputMethodManager();
				default:
					return null;
			}
		}

		public virtual void StartActivity(Intent intent)
		{
			Host.Screens.StartActivity(null, intent, -1);
		}
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper()
		{
		}

		protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		/// <summary>
		/// The package context is ignored here; only the target type is kept.
		/// </summary>
		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; private set; }

		internal Type Component { get; }

		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			return this;
		}

		public override string ToString()
		{
			return Component != null ? "Intent { cmp=" + Component.Name + " }" : "Intent { act=" + Action + (Data != null ? " dat=" + Data : string.Empty) + " }";
		}
	}

	public interface IDialogInterface
	{
		void Cancel();

		void Dismiss();
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum PackageInfoFlags
	{
		None = 0
	}

	public class PackageInfo : Java.Lang.Object
	{
		internal PackageInfo()
		{
		}

		public string PackageName { get; internal set; }

		public int VersionCode { get; internal set; }

		public string VersionName { get; internal set; }
	}

	/// <summary>Answers from the app's AndroidManifest.xml.</summary>
	public class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager();

		private PackageManager()
		{
		}

		public class NameNotFoundException : Java.Lang.Exception
		{
			public NameNotFoundException(string message) : base(message)
			{
			}
		}

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			var manifest = Host.Manifest;
			// Only the app's own package is known here. Android answers for any installed package.
			if (packageName != manifest.Package)
				throw new NameNotFoundException(packageName);
			return new PackageInfo { PackageName = manifest.Package, VersionCode = manifest.VersionCode, VersionName = manifest.VersionName };
		}
	}
}

namespace Android.Content.Res
{
	public class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		private AssetManager()
		{
		}
	}

	/// <summary>The app's resources (files under Host.ResourceRoot/Resources) and the device's fixed display.</summary>
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources System = new Resources();

		private Resources()
		{
		}

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string message) : base(message)
			{
			}
		}

		public DisplayMetrics DisplayMetrics
		{
			get { return new DisplayMetrics(); }
		}

		public Drawable GetDrawable(int id)
		{
			Host.Res.RequireFile(id);
			return new ResourceDrawable(Host.Res.NameOf(id));
		}
	}
}
