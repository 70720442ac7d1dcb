// Part of the stand-in for the Android platform: Android.App (the application, activities, the action bar, dialogs).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }

		public bool MainLauncher { get; set; }

		public string Theme { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }

		public string Theme { get; set; }
	}

	public class Application : ContextWrapper
	{
		private static Application _default;

		public Application()
		{
		}

		public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>The running application (a plain one when the host has not started an app).</summary>
		public static Context Context
		{
			get { return Host.Application ?? (_default ??= new Application()); }
		}

		public virtual void OnCreate()
		{
		}
	}

	public class ActionBar : Java.Lang.Object
	{
		internal ActionBar()
		{
		}

		public string Title { get; set; }

		public string Subtitle { get; set; }

		public Drawable Background { get; private set; }

		internal bool HomeAsUp { get; private set; }

		public void SetBackgroundDrawable(Drawable d)
		{
			Background = d;
		}

		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
		{
			HomeAsUp = showHomeAsUp;
		}
	}

	public class Activity : ContextWrapper
	{
		private string _title;
		private FrameLayout _content;

		public Activity()
		{
		}

		public Intent Intent { get; set; }

		public ActionBar ActionBar { get; } = new ActionBar();

		/// <summary>The activity's title, shown in its action bar.</summary>
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				ActionBar.Title = value;
			}
		}

		public MenuInflater MenuInflater
		{
			get { return new MenuInflater(this); }
		}

		public View CurrentFocus
		{
			get
			{
				var focused = Host.FocusedView;
				return focused != null && _content != null && focused.RootView == _content ? focused : null;
			}
		}

		public bool IsFinishing { get; internal set; }

		internal FrameLayout Content
		{
			get { return _content ??= new FrameLayout(this) { Id = Android.Resource.Id.Content }; }
		}

		internal OptionsMenu OptionsMenu { get; set; }

		internal Activity Caller { get; set; }

		internal int RequestCode { get; set; } = -1;

		internal Result ResultCode { get; private set; } = Result.Canceled;

		internal Intent ResultData { get; private set; }

		internal void CallOnCreate(Bundle savedInstanceState)
		{
			OnCreate(savedInstanceState);
		}

		internal void CallOnDestroy()
		{
			OnDestroy();
		}

		internal void CallOnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			OnActivityResult(requestCode, resultCode, data);
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
		}

		public virtual bool OnCreateOptionsMenu(IMenu menu)
		{
			return true;
		}

		public virtual bool OnPrepareOptionsMenu(IMenu menu)
		{
			return true;
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			return false;
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public void SetContentView(int layoutResID)
		{
			Content.RemoveAllViews();
			Inflation.Inflate(this, layoutResID, Content, true);
		}

		public void SetContentView(View view)
		{
			Content.RemoveAllViews();
			Content.AddView(view);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return Content.FindViewById<T>(id);
		}

		public View FindViewById(int id)
		{
			return Content.FindViewById(id);
		}

		public void SetResult(Result resultCode)
		{
			SetResult(resultCode, null);
		}

		public void SetResult(Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		/// <summary>Closes the activity (on the UI queue): the caller hears the result, then OnDestroy.</summary>
		public virtual void Finish()
		{
			Host.Screens.Finish(this);
		}

		public override void StartActivity(Intent intent)
		{
			Host.Screens.StartActivity(this, intent, -1);
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			Host.Screens.StartActivity(this, intent, requestCode);
		}

		/// <summary>Checks that both animations exist (0 is none); the stand-in draws no transitions.</summary>
		public void OverridePendingTransition(int enterAnim, int exitAnim)
		{
			if (enterAnim != 0)
				Host.Res.RequireFile(enterAnim);
			if (exitAnim != 0)
				Host.Res.RequireFile(exitAnim);
		}

		public void InvalidateOptionsMenu()
		{
			Host.Screens.InvalidateOptionsMenu(this);
		}

		/// <summary>Runs the action now on the UI thread, else posts it to the UI queue.</summary>
		public void RunOnUiThread(Action action)
		{
			if (Host.Queue.IsUiThread)
				action();
			else
				Host.Queue.Post(action);
		}
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		private readonly LinearLayout _window;
		private readonly FrameLayout _content;
		private TextView _title;
		private bool _cancelable = true;

		public Dialog(Context context)
		{
			Context = context;
			_window = new LinearLayout(context) { Orientation = Orientation.Vertical };
			_title = new TextView(context) { Id = Android.Resource.Id.Title, Visibility = ViewStates.Gone };
			_content = new FrameLayout(context);
			_window.AddView(_title);
			_window.AddView(_content);
		}

		public Context Context { get; }

		public bool IsShowing { get; private set; }

		public View CurrentFocus
		{
			get
			{
				var focused = Host.FocusedView;
				return focused != null && focused.RootView == _window ? focused : null;
			}
		}

		internal View Window
		{
			get { return _window; }
		}

		internal FrameLayout ContentFrame
		{
			get { return _content; }
		}

		internal bool Cancelable
		{
			get { return _cancelable; }
		}

		public event EventHandler CancelEvent;

		/// <summary>
		/// Only NoTitle has any effect, and true is returned for any feature at any time. Android
		/// requires this call before content is set and throws when it comes later.
		/// </summary>
		public bool RequestWindowFeature(int featureId)
		{
			if (featureId == (int)WindowFeatures.NoTitle && _title != null)
			{
				_window.RemoveView(_title);
				_title = null;
			}
			return true;
		}

		public void SetTitle(string title)
		{
			if (_title != null)
			{
				_title.Text = title;
				_title.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public void SetContentView(int layoutResID)
		{
			_content.RemoveAllViews();
			Inflation.Inflate(Context, layoutResID, _content, true);
		}

		public void SetContentView(View view)
		{
			_content.RemoveAllViews();
			_content.AddView(view);
		}

		public void SetCancelable(bool flag)
		{
			_cancelable = flag;
		}

		/// <summary>
		/// The flag is ignored in this stub. On Android it decides whether a touch outside the
		/// window cancels the dialog.
		/// </summary>
		public void SetCanceledOnTouchOutside(bool cancel)
		{
		}

		public T FindViewById<T>(int id) where T : View
		{
			return _window.FindViewById<T>(id);
		}

		public View FindViewById(int id)
		{
			return _window.FindViewById(id);
		}

		public virtual void Show()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			Host.Screens.ShowDialog(this);
		}

		public virtual void Dismiss()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			Host.Screens.RemoveDialog(this);
		}

		public virtual void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			Dismiss();
		}
	}

	/// <summary>A dialog with a title, a message and up to three buttons; a tap on a button runs its handler, then dismisses.</summary>
	public class AlertDialog : Dialog
	{
		private const int ButtonPositive = -1;
		private const int ButtonNegative = -2;
		private const int ButtonNeutral = -3;

		protected AlertDialog(Context context) : base(context)
		{
		}

		public class Builder : Java.Lang.Object
		{
			private readonly Context _context;
			private string _title;
			private string _message;
			private int _icon;
			private bool _cancelable = true;
			private readonly List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

			public Builder(Context context)
			{
				_context = context;
			}

			public Builder SetTitle(string title)
			{
				_title = title;
				return this;
			}

			public Builder SetMessage(string message)
			{
				_message = message;
				return this;
			}

			public Builder SetIcon(int iconId)
			{
				_icon = iconId;
				return this;
			}

			public Builder SetCancelable(bool cancelable)
			{
				_cancelable = cancelable;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				return SetButton(ButtonPositive, text, handler);
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				return SetButton(ButtonNegative, text, handler);
			}

			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				return SetButton(ButtonNeutral, text, handler);
			}

			private Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
			{
				_buttons.RemoveAll(b => b.Which == which);
				_buttons.Add((which, text, handler));
				return this;
			}

			public AlertDialog Create()
			{
				// The icon's file only has to exist. No icon view is built, unlike Android's alert
				// dialog, which shows the icon beside the title.
				if (_icon != 0)
					Host.Res.RequireFile(_icon);

				var dialog = new AlertDialog(_context);
				dialog.SetCancelable(_cancelable);
				dialog.SetTitle(_title);

				var body = new LinearLayout(_context) { Orientation = Orientation.Vertical };
				if (!string.IsNullOrEmpty(_message))
					body.AddView(new TextView(_context) { Text = _message });

				var buttonBar = new LinearLayout(_context) { Orientation = Orientation.Horizontal };
				foreach (int which in new[] { ButtonNeutral, ButtonNegative, ButtonPositive })
				{
					var spec = _buttons.Find(b => b.Which == which);
					if (spec.Text == null)
						continue;
					var button = new Button(_context) { Text = spec.Text };
					button.Click += (sender, e) =>
					{
						spec.Handler?.Invoke(dialog, new DialogClickEventArgs(spec.Which));
						dialog.Dismiss();
					};
					buttonBar.AddView(button);
				}
				body.AddView(buttonBar);
				dialog.SetContentView(body);
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}
}
