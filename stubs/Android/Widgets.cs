// Part of the stand-in for the Android platform: Android.Widget's views (text, buttons, images, layouts, scrolling, toasts).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using StandIn;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}

	public class Toast : Java.Lang.Object
	{
		private readonly string _text;

		private Toast(string text)
		{
			_text = text;
		}

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			// The context and duration are ignored.
			return new Toast(text);
		}

		public void Show()
		{
			// Nothing is displayed: the text is only recorded in Host.ToastList.
			Host.Record(Host.ToastList, _text);
		}
	}

	public class TextView : View
	{
		private string _text = string.Empty;

		public TextView(Context context) : base(context)
		{
		}

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			(attrs as LayoutAttributes)?.ApplyToText(this);
		}

		public interface IOnEditorActionListener
		{
			bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e);
		}

		/// <summary>Setting the text raises TextChanged, as Android's text watchers are told.</summary>
		public string Text
		{
			get { return _text; }
			set
			{
				string before = _text;
				_text = value ?? string.Empty;
				TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, before.Length, _text.Length));
			}
		}

		public string Hint { get; set; }

		public GravityFlags Gravity { get; set; }

		public int CurrentTextColor { get; private set; } = Color.Black;

		public float TextSize { get; set; } = 14f;

		public Typeface Typeface { get; set; }

		internal IOnEditorActionListener EditorActionListener { get; private set; }

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public void SetTextColor(Color color)
		{
			CurrentTextColor = color;
		}

		public void SetTypeface(Typeface tf)
		{
			Typeface = tf;
		}

		/// <summary>Keeps the size in pixels (sp and dip scaled by the fixed phone's density).</summary>
		public void SetTextSize(ComplexUnitType unit, float size)
		{
			TextSize = unit == ComplexUnitType.Px ? size : size * new DisplayMetrics().ScaledDensity;
		}

		public void SetOnEditorActionListener(IOnEditorActionListener l)
		{
			EditorActionListener = l;
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
		}

		public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
		}

		public Button(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		internal override bool ClickableByDefault
		{
			get { return true; }
		}
	}

	public abstract class CompoundButton : Button
	{
		private bool _checked;

		protected CompoundButton(Context context) : base(context)
		{
		}

		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			(attrs as LayoutAttributes)?.ApplyToCompound(this);
		}

		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				OnCheckedSet();
			}
		}

		internal virtual void OnCheckedSet()
		{
		}

		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		/// <summary>Toggles, then raises Click, as Android's CompoundButton.performClick does.</summary>
		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context)
		{
		}

		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context)
		{
		}

		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>A radio button can only be checked by a tap, not unchecked.</summary>
		public override void Toggle()
		{
			if (!Checked)
				Checked = true;
		}

		internal override void OnCheckedSet()
		{
			if (Checked && ParentGroup is RadioGroup group)
			{
				foreach (var sibling in group.Children)
				{
					if (sibling != this && sibling is RadioButton radio)
						radio.Checked = false;
				}
			}
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		/// <summary>
		/// Nothing in this stub sets it, so it stays null, whereas Android returns the image the
		/// view shows.
		/// </summary>
		public Drawable Drawable { get; private set; }
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context)
		{
		}

		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		internal override bool ClickableByDefault
		{
			get { return true; }
		}
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context)
		{
		}

		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}

		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			(attrs as LayoutAttributes)?.ApplyToLinear(this);
		}

		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
		}

		public Orientation Orientation { get; set; } = Orientation.Horizontal;
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context)
		{
			Orientation = Orientation.Vertical;
		}

		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs?.GetAttributeValue(LayoutAttributes.AndroidNs, "orientation") == null)
				Orientation = Orientation.Vertical;
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}

		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	/// <summary>Keeps ScrollY; the content height is the plain measure of its child, the viewport the screen less 600 px.</summary>
	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context)
		{
		}

		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public int ScrollY { get; private set; }

		internal int MaxScrollY
		{
			get { return Math.Max(0, Measure.ContentHeight(this) - Measure.Viewport); }
		}

		public bool CanScrollVertically(int direction)
		{
			return direction > 0 ? ScrollY < MaxScrollY : direction < 0 && ScrollY > 0;
		}

		public void SmoothScrollBy(int dx, int dy)
		{
			// The horizontal offset is ignored.
			SmoothScrollTo(0, ScrollY + dy);
		}

		public void SmoothScrollTo(int x, int y)
		{
			// The stub jumps at once and drops x, where Android animates the scroll.
			ScrollY = Math.Max(0, Math.Min(y, MaxScrollY));
		}
	}
}

namespace Android.Text
{
	using System.Collections.Generic;

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public IEnumerable<char> Text { get; }

		public int Start { get; }

		public int BeforeCount { get; }

		public int AfterCount { get; }
	}
}
