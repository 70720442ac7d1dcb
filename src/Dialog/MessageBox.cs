using System;

using Android.App;
using Android.Content;

namespace Zaldevex
{
	/// <summary>
	/// A modal message box with a title, an icon and a choice of buttons
	/// </summary>
	internal static class MessageBox
	{
		/// <summary>
		/// Icon shown beside the title
		/// </summary>
		public enum Icon
		{
			Question
		}

		/// <summary>
		/// Buttons offered
		/// </summary>
		public enum Buttons
		{
			YesNo
		}

		/// <summary>
		/// Button chosen
		/// </summary>
		public enum Result
		{
			Yes,
			No
		}

		/// <summary>
		/// Event fired when a message box is closed
		/// </summary>
		public static event EventHandler<Result> OnMessageBoxClosed;

		/// <summary>
		/// Show a message box
		/// </summary>
		public static void Show(Context context, string text, string title, bool cancelable, Icon icon, Buttons buttons)
		{
			var builder = new AlertDialog.Builder(context);
			builder.SetTitle(title);
			builder.SetMessage(text);
			builder.SetIcon(Resource.Drawable.icon_question_32);
			builder.SetCancelable(cancelable);
			builder.SetPositiveButton("Yes", (sender, e) => Close(Result.Yes));
			builder.SetNegativeButton("No", (sender, e) => Close(Result.No));

			var dialog = builder.Create();
			// Cancelling by the back button or an outside touch reports No, so listeners get a
			// result however the box closes.
			dialog.CancelEvent += (sender, e) => Close(Result.No);
			dialog.Show();
		}

		/// <summary>
		/// Tell the listeners which button closed the message box
		/// </summary>
		private static void Close(Result result)
		{
			// The event is static and the sender is always null, so every listener hears every box
			// and learns only which button closed it.
			if (OnMessageBoxClosed != null) OnMessageBoxClosed(null, result);
		}
	}
}
