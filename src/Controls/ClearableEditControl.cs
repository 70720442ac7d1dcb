using System;

using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Zaldevex.Utility;

namespace Zaldevex
{
	/// <summary>
	/// Control for clearable edit control
	/// </summary>
	public class ClearableEditControl : FrameLayout, TextView.IOnEditorActionListener
	{
		/// <summary>
		/// Raised with the current text on each edit, and again when the clear button empties the
		/// field.
		/// </summary>
		public event EventHandler<string> OnTextChanged;
		public event EventHandler OnDismissed;

		public string Hint
		{
			get { return _editCtrl.Hint; }
			set { _editCtrl.Hint = value; }
		}

		public string Text
		{
			get { return _editCtrl.Text; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ClearableEditControl(Context context) : this(context, null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ClearableEditControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ClearableEditControl(Context context, IAttributeSet attrs, int defStyleAttr) : 
				base(context, attrs, defStyleAttr)
		{
			Initialize();
		}

		/// <summary>
		/// Activate the text (as if the user tapped it)
		/// </summary>
		public void Activate()
		{
			// Focus must come first; the soft keyboard is then forced open for the edit control.
			_editCtrl.RequestFocus();
			InputMethodManager imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
			imm.ShowSoftInput(_editCtrl, ShowFlags.Forced);
		}

		/// <summary>
		/// Set text
		/// </summary>
		public void SetText(string text)
		{
			_editCtrl.Text = text;
		}

		/// <summary>
		/// Clear
		/// </summary>
		public void Clear()
		{
			// Goes through the button, so clearing always hides the keyboard and raises both
			// events.
			_btnClear.PerformClick();
		}

		/// <summary>
		/// Handle the enter key
		/// </summary>
		bool TextView.IOnEditorActionListener.OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
		{
			// Any editor action only hides the keyboard. Returning true marks the action as
			// handled.
			HideKeyboard();
			return true;
		}

		/// <summary>
		/// Handle the text changed event
		/// </summary>
		private void _editCtrl_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The clear button is shown only while there is text.
			_btnClear.Visibility = (string.IsNullOrEmpty(_editCtrl.Text)) ? ViewStates.Gone : ViewStates.Visible;

			if (OnTextChanged != null) OnTextChanged(this, _editCtrl.Text);
		}

		/// <summary>
		/// Handle the clear button click
		/// </summary>
		private void _btnClear_Click(object sender, EventArgs e)
		{
			_editCtrl.Text = string.Empty;
			HideKeyboard();
			if (OnTextChanged != null) OnTextChanged(this, _editCtrl.Text);
			if (OnDismissed != null) OnDismissed(this, null);
		}

		/// <summary>
		/// Initialize the control
		/// </summary>
		private void Initialize()
		{
			Inflate(this.Context, Resource.Layout.ClearableEditControl, this);

			_editCtrl = FindViewById<EditText>(Resource.Id._editCtrl);
			_editCtrl.TextChanged += _editCtrl_TextChanged;
			_editCtrl.SetOnEditorActionListener(this);

			_btnClear = FindViewById<Button>(Resource.Id._btnClear);
			_btnClear.Click += _btnClear_Click;
		}

		/// <summary>
		/// Hide the soft keyboard
		/// </summary>
		private void HideKeyboard()
		{
			InputMethodManager imm = (InputMethodManager)this.Context.GetSystemService(Context.InputMethodService);

			// Requires the control's Context to be an Activity; the cast throws otherwise.
			View v = ((Android.App.Activity)Context).CurrentFocus;
			// With no focused view, a new one stands in so v is never null.
			if (v == null) v = new View(this.Context);

			imm.HideSoftInputFromWindow(v.WindowToken, 0);
		}

		private EditText _editCtrl;
		private Button _btnClear;
	}
}
