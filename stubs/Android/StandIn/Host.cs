// Part of the stand-in for the Android platform: the host, which starts the app and acts as the phone and its user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;

namespace StandIn
{
	/// <summary>
	/// Runs an Android app on this machine: starts its application and launcher activity, runs its UI queue
	/// on the calling thread, and acts for the user (tap, type, select, menu, back, drag). Every acting call
	/// runs the UI queue until idle afterwards.
	/// </summary>
	public static partial class Host
	{
		private static string _resourceRoot;
		private static string _filesDir;
		private static Manifest _manifest;
		private static ResourceTable _res;

		internal static readonly UiQueue Queue = new UiQueue();
		internal static readonly Screens Screens = new Screens();
		internal static readonly List<string> ToastList = new List<string>();
		internal static readonly List<string> SpokenList = new List<string>();
		internal static readonly List<string> LoadedUrlList = new List<string>();
		internal static readonly List<Intent> StartedIntentList = new List<Intent>();

		/// <summary>Where AndroidManifest.xml, Resources/** and Assets/** are read (default: AppContext.BaseDirectory).</summary>
		public static string ResourceRoot
		{
			get { return _resourceRoot ?? AppContext.BaseDirectory; }
			set { _resourceRoot = value; }
		}

		/// <summary>The app's private files folder; lasts between runs (default $ZALDEVEX_FILES_DIR or ~/.local/share/zaldevex-standin/files).</summary>
		public static string FilesDir
		{
			get
			{
				if (_filesDir != null)
					return _filesDir;
				string env = Environment.GetEnvironmentVariable("ZALDEVEX_FILES_DIR");
				return !string.IsNullOrEmpty(env) ? env
					: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "zaldevex-standin", "files");
			}
			set { _filesDir = value; }
		}

		/// <summary>Whether the phone has a network connection (ConnectivityManager.ActiveNetworkInfo).</summary>
		public static bool Online { get; set; } = true;

		public static Application Application { get; private set; }

		public static Activity CurrentActivity
		{
			get { return Screens.Stack.Count > 0 ? Screens.Stack[Screens.Stack.Count - 1] : null; }
		}

		/// <summary>The back stack, bottom first.</summary>
		public static IReadOnlyList<Activity> Activities
		{
			get { return Screens.Stack.ToArray(); }
		}

		/// <summary>The top shown dialog, or null.</summary>
		public static Dialog CurrentDialog
		{
			get { return Screens.Dialogs.Count > 0 ? Screens.Dialogs[Screens.Dialogs.Count - 1] : null; }
		}

		/// <summary>The shown dialogs, bottom first.</summary>
		public static IReadOnlyList<Dialog> Dialogs
		{
			get { return Screens.Dialogs.ToArray(); }
		}

		public static IReadOnlyList<string> Toasts
		{
			get { return Snapshot(ToastList); }
		}

		public static IReadOnlyList<string> Spoken
		{
			get { return Snapshot(SpokenList); }
		}

		public static IReadOnlyList<string> LoadedUrls
		{
			get { return Snapshot(LoadedUrlList); }
		}

		/// <summary>Intents with an action (e.g. ActionView of a web address), which the stand-in records and does not run.</summary>
		public static IReadOnlyList<Intent> StartedIntents
		{
			get { return Snapshot(StartedIntentList); }
		}

		internal static Assembly AppAssembly { get; private set; }

		internal static Type DesignerType { get; private set; }

		internal static ResourceTable Res
		{
			get { return _res ??= ResourceTable.Empty(ResourceRoot); }
		}

		internal static Manifest Manifest
		{
			get { return _manifest ??= Manifest.Load(ResourceRoot, Res, false); }
		}

		internal static View FocusedView { get; set; }

		/// <summary>
		/// Starts the app: reads its resource ids (type AZaldevex.Resource) and AndroidManifest.xml, forgets any
		/// earlier run's activities, dialogs and records, creates the [Application] class and calls OnCreate, then
		/// starts the [Activity(MainLauncher = true)] activity and runs the UI queue until idle.
		/// </summary>
		public static Application Start(Assembly app)
		{
			AppAssembly = app;
			DesignerType = app.GetType("AZaldevex.Resource")
				?? throw new ArgumentException("The app assembly has no resource designer type AZaldevex.Resource", nameof(app));
			_res = ResourceTable.FromDesigner(DesignerType, ResourceRoot);
			_manifest = Manifest.Load(ResourceRoot, _res, true);
			Inflation.Reset();
			Queue.Clear();
			Screens.Clear();
			lock (ToastList)
				ToastList.Clear();
			lock (SpokenList)
				SpokenList.Clear();
			lock (LoadedUrlList)
				LoadedUrlList.Clear();
			lock (StartedIntentList)
				StartedIntentList.Clear();
			_toastsSeen = _spokenSeen = _intentsSeen = 0;
			FocusedView = null;
			Application = null;
			AndroidEnvironment.Reset();
			ResourceIdManager.UpdateIdValues();

			Run(() =>
			{
				var types = app.GetTypes();
				var appType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
				var application = appType != null ? (Application)Create(appType) : new Application();
				Application = application;
				application.OnCreate();
				var launcher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
					?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)]");
				Screens.StartActivity(null, new Intent(application, launcher), -1);
			});
			return Application;
		}

		/// <summary>Runs the UI queue on the calling thread until it is empty and no operation is outstanding (true), or the limit (default 20 s) passes (false).</summary>
		public static bool RunUntilIdle(TimeSpan? limit = null)
		{
			return Queue.Run(limit ?? TimeSpan.FromSeconds(20), true);
		}

		/// <summary>Runs the UI queue for that long (timers' work included).</summary>
		public static void RunFor(TimeSpan time)
		{
			Queue.Run(time, false);
		}

		/// <summary>Runs the action on the UI queue, then runs the queue until idle.</summary>
		public static void Run(Action action)
		{
			Queue.Post(action);
			RunUntilIdle();
		}

		/// <summary>The designer's name of an id, or null.</summary>
		public static string IdName(int id)
		{
			return Res.TypeOf(id) == "Id" ? Res.NameOf(id) : null;
		}

		/// <summary>The designer's id of that name (e.g. "_btnArtists"); throws ArgumentException for an unknown name.</summary>
		public static int Id(string name)
		{
			return Res.Find("Id", name) ?? throw new ArgumentException("The app's designer has no id " + name);
		}

		/// <summary>
		/// The first shown view with that id: in the current dialog, else in the current activity's content; or the
		/// action view (the SearchView) of the current activity's options-menu item of that id. Null when none.
		/// </summary>
		public static View FindView(string idName)
		{
			int id = Id(idName);
			var dialog = CurrentDialog;
			var found = dialog != null ? FindShown(dialog.Window, v => v.Id == id) : null;
			var activity = CurrentActivity;
			if (found == null && activity != null)
				found = FindShown(activity.Content, v => v.Id == id) ?? activity.OptionsMenu?.FindItem(id)?.ActionView;
			return found;
		}

		/// <summary>
		/// The nearest clickable ancestor-or-self (or list row) of the first shown view whose text is that text,
		/// the current dialog first; the view itself when nothing around it is clickable; null when none.
		/// </summary>
		public static View FindByText(string text)
		{
			Func<View, bool> match = v => v is TextView t && t.Text == text;
			var dialog = CurrentDialog;
			var found = dialog != null ? FindShown(dialog.Window, match) : null;
			if (found == null && CurrentActivity != null)
				found = FindShown(CurrentActivity.Content, match);
			return found == null ? null : TapTarget(found) ?? found;
		}

		/// <summary>A user's tap on the view: it goes to the nearest clickable ancestor-or-self (PerformClick, if enabled) or list row (item click).</summary>
		public static void Tap(View view)
		{
			if (!view.IsShown)
				throw new InvalidOperationException("The view is not shown");
			Run(() =>
			{
				var target = TapTarget(view);
				if (target == null || !target.Enabled)
					return;
				if (!target.Clickable && target.ParentGroup is ListView list)
				{
					int position = list.Children.ToList().IndexOf(target);
					list.PerformItemClick(target, position, list.Adapter.GetItemId(position));
				}
				else
				{
					target.PerformClick();
				}
			});
		}

		/// <summary>Types into an EditText (Text = text) or a SearchView (expands it, SetQuery(text, false)).</summary>
		public static void Type(View view, string text)
		{
			switch (view)
			{
				case EditText edit:
					Run(() =>
					{
						edit.RequestFocus();
						edit.Text = text;
					});
					break;
				case SearchView search:
					Run(() =>
					{
						search.Iconified = false;
						search.SetQuery(text, false);
					});
					break;
				default:
					throw new ArgumentException("Only an EditText or a SearchView takes typing");
			}
		}

		/// <summary>Picks item n of a spinner.</summary>
		public static void Select(View spinner, int n)
		{
			var s = spinner as AbsSpinner ?? throw new ArgumentException("Not a spinner");
			int count = s.Adapter?.Count ?? 0;
			if (n < 0 || n >= count)
				throw new ArgumentOutOfRangeException(nameof(n), "The spinner has " + count + " items");
			Run(() => s.SetSelection(n));
		}

		/// <summary>Selects an options-menu item of the current activity; Android.Resource.Id.Home is the Up button.</summary>
		public static void SelectMenuItem(int id)
		{
			var activity = CurrentActivity ?? throw new InvalidOperationException("No activity is shown");
			IMenuItem item;
			if (id == Android.Resource.Id.Home)
			{
				if (!activity.ActionBar.HomeAsUp)
					throw new InvalidOperationException("The action bar shows no Up button");
				item = new OptionsMenuItem(id, "Up", false);
			}
			else
			{
				item = activity.OptionsMenu?.FindItem(id) ?? throw new ArgumentException("The options menu has no item " + (IdName(id) ?? id.ToString()));
				if (!item.IsVisible)
					throw new InvalidOperationException("The options menu item " + IdName(id) + " is hidden");
			}
			Run(() =>
			{
				if (!activity.OnOptionsItemSelected(item) && item.ActionView is SearchView search)
					search.OnActionViewExpanded();
			});
		}

		/// <summary>The Back button: cancels a shown dialog (if cancelable), else the current activity's OnBackPressed.</summary>
		public static void Back()
		{
			Run(() =>
			{
				var dialog = CurrentDialog;
				if (dialog != null)
				{
					if (dialog.Cancelable)
						dialog.Cancel();
				}
				else
				{
					CurrentActivity?.OnBackPressed();
				}
			});
		}

		/// <summary>
		/// Drags row from to row to through the ItemTouchHelper callback attached to the list, as ItemTouchHelper does on a
		/// device: when its movement flags allow dragging, OnSelectedChanged(row, drag), OnMove(row, neighbour) once per
		/// neighbour passed, ClearView, OnSelectedChanged(null, idle). False when the callback allows no drag.
		/// </summary>
		public static bool Drag(RecyclerView rv, int from, int to)
		{
			var helper = rv.TouchHelper ?? throw new InvalidOperationException("No ItemTouchHelper is attached to the list");
			if (from < 0 || from >= rv.Holders.Count || to < 0 || to >= rv.Holders.Count)
				throw new ArgumentOutOfRangeException(nameof(from), "The list has " + rv.Holders.Count + " rows");
			bool dragged = false;
			Run(() =>
			{
				var callback = helper.TheCallback;
				var moving = rv.Holders[from];
				int dragFlags = (callback.GetMovementFlags(rv, moving) >> (ItemTouchHelper.ActionStateDrag * 8)) & 0xff;
				if (dragFlags == 0)
					return;
				dragged = true;
				callback.OnSelectedChanged(moving, ItemTouchHelper.ActionStateDrag);
				int step = to > from ? 1 : -1;
				for (int passed = from; passed != to; passed += step)
				{
					int at = rv.Holders.ToList().IndexOf(moving);
					if (at < 0 || at + step < 0 || at + step >= rv.Holders.Count)
						break;
					callback.OnMove(rv, moving, rv.Holders[at + step]);
				}
				callback.ClearView(rv, moving);
				callback.OnSelectedChanged(null, ItemTouchHelper.ActionStateIdle);
			});
			return dragged;
		}

		internal static View TapTarget(View view)
		{
			for (var node = view; node != null; node = node.ParentGroup)
			{
				if (node.Clickable || node.ParentGroup is ListView)
					return node;
			}
			return null;
		}

		internal static View FindShown(View root, Func<View, bool> match)
		{
			if (root.Visibility != ViewStates.Visible)
				return null;
			if (match(root))
				return root;
			if (root is ViewGroup group)
			{
				foreach (var child in group.Children)
				{
					var found = FindShown(child, match);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		internal static object Create(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, nonPublic: true);
			}
			catch (TargetInvocationException ex) when (ex.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				throw;
			}
		}

		internal static void Record<T>(List<T> list, T value)
		{
			lock (list)
				list.Add(value);
		}

		private static IReadOnlyList<T> Snapshot<T>(List<T> list)
		{
			lock (list)
				return list.ToArray();
		}

		internal static string EnsureFolder(string folder)
		{
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
