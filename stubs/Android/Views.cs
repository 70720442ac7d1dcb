// Part of the stand-in for the Android platform: Android.Views (View, ViewGroup, menus, inflaters, input events).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views.Animations;
using StandIn;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
		Start = 8388611,
		End = 8388613
	}

	public enum WindowFeatures
	{
		NoTitle = 1
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		Outside = 4
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		public MotionEventActions Action { get; internal set; }
	}

	public class KeyEvent : Java.Lang.Object
	{
	}

	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException(string message) : base(message)
		{
		}
	}

	public interface IViewParent
	{
	}

	public class View : Java.Lang.Object
	{
		public const int NoId = -1;

		private EventHandler _click;
		private bool? _clickable;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
			(attrs as LayoutAttributes)?.ApplyToView(this);
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
		}

		public interface IOnTouchListener
		{
			bool OnTouch(View v, MotionEvent e);
		}

		public Context Context { get; }

		public Resources Resources
		{
			get { return Context != null ? Context.Resources : Resources.System; }
		}

		public int Id { get; set; } = NoId;

		public ViewStates Visibility { get; set; }

		public virtual bool Enabled { get; set; } = true;

		public bool Clickable
		{
			get { return _clickable ?? ClickableByDefault; }
			set { _clickable = value; }
		}

		internal virtual bool ClickableByDefault
		{
			get { return false; }
		}

		public IViewParent Parent
		{
			get { return ParentGroup; }
		}

		internal ViewGroup ParentGroup { get; set; }

		public View RootView
		{
			get
			{
				View v = this;
				while (v.ParentGroup != null)
					v = v.ParentGroup;
				return v;
			}
		}

		/// <summary>True when this view and all its ancestors are visible.</summary>
		public bool IsShown
		{
			// Unlike Android, where isShown is false for a view not attached to a window, a
			// visible view with no parent gives true here.
			get
			{
				for (View v = this; v != null; v = v.ParentGroup)
				{
					if (v.Visibility != ViewStates.Visible)
						return false;
				}
				return true;
			}
		}

		public Drawable Background { get; set; }

		public int Height
		{
			get { return Measure.Height(this); }
		}

		public IBinder WindowToken
		{
			// Always null in this stub, while Android gives a token once the view is attached to a
			// window.
			get { return null; }
		}

		public event EventHandler Click
		{
			add
			{
				_click += value;
				Clickable = true;
			}
			remove
			{
				_click -= value;
			}
		}

		public virtual bool PerformClick()
		{
			var handler = _click;
			if (handler == null)
				return false;
			handler(this, EventArgs.Empty);
			return true;
		}

		/// <summary>The stand-in draws nothing: padding takes no room (the left padding is kept).</summary>
		public void SetPadding(int left, int top, int right, int bottom)
		{
			PaddingLeft = left;
		}

		public int PaddingLeft { get; private set; }

		public void SetBackgroundColor(Color color)
		{
			Background = new ColorDrawable(color);
		}

		public void SetBackgroundDrawable(Drawable background)
		{
			Background = background;
		}

		public void SetBackgroundResource(int resid)
		{
			Background = resid == 0 ? null : Resources.GetDrawable(resid);
		}

		public void StartAnimation(Animation animation)
		{
			// The stub ends the animation on a later turn of the queue instead of playing it over
			// its duration as Android does.
			Host.Queue.Post(() => animation.End());
		}

		public bool Post(Action action)
		{
			Host.Queue.Post(action);
			return true;
		}

		public bool RequestFocus()
		{
			// Always succeeds here, with no check that the view is focusable or shown, unlike
			// Android, which returns false in those cases.
			Host.FocusedView = this;
			return true;
		}

		public void Invalidate()
		{
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public View FindViewById(int id)
		{
			if (id == NoId)
				return null;
			return FindViewTraversal(id);
		}

		internal virtual View FindViewTraversal(int id)
		{
			return Id == id ? this : null;
		}

		public static View Inflate(Context context, int resource, ViewGroup root)
		{
			return Inflation.Inflate(context, resource, root, root != null);
		}
	}

	public abstract class ViewGroup : View, IViewParent
	{
		private readonly List<View> _children = new List<View>();

		protected ViewGroup(Context context) : base(context)
		{
		}

		protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public int ChildCount
		{
			get { return _children.Count; }
		}

		internal IReadOnlyList<View> Children
		{
			get { return _children; }
		}

		public View GetChildAt(int index)
		{
			return index >= 0 && index < _children.Count ? _children[index] : null;
		}

		public void AddView(View child)
		{
			AddView(child, -1);
		}

		public virtual void AddView(View child, int index)
		{
			if (child.ParentGroup != null)
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.ParentGroup = this;
			// An index past the end appends here, where Android throws an
			// IndexOutOfBoundsException.
			if (index < 0 || index > _children.Count)
				_children.Add(child);
			else
				_children.Insert(index, child);
		}

		public virtual void RemoveView(View view)
		{
			if (_children.Remove(view))
				view.ParentGroup = null;
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in _children)
				child.ParentGroup = null;
			_children.Clear();
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;
			foreach (var child in _children)
			{
				var found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		private readonly Context _context;

		internal LayoutInflater(Context context)
		{
			_context = context;
		}

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflation.Inflate(_context, resource, root, root != null);
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			return Inflation.Inflate(_context, resource, root, attachToRoot);
		}
	}

	public interface IMenu
	{
		int Size();

		IMenuItem FindItem(int id);

		void SetGroupDividerEnabled(bool groupDividerEnabled);
	}

	public interface IMenuItem
	{
		int ItemId { get; }

		Java.Lang.ICharSequence TitleFormatted { get; }

		bool IsChecked { get; }

		bool IsVisible { get; }

		View ActionView { get; }

		IMenuItem SetChecked(bool @checked);

		IMenuItem SetVisible(bool visible);
	}

	public class MenuInflater : Java.Lang.Object
	{
		private readonly Context _context;

		public MenuInflater(Context context)
		{
			_context = context;
		}

		public void Inflate(int menuRes, IMenu menu)
		{
			MenuLoader.Inflate(_context, menuRes, (OptionsMenu)menu);
		}
	}
}

namespace Java.Lang
{
	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message)
		{
		}
	}
}
