using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Zaldevex
{
	/// <summary>
	/// A song part (verse, chorus, ...) : its name and its lines, chords over words
	/// </summary>
	internal class PartControl : LinearLayout
	{
		/// <summary>
		/// Raised when a chords line is tapped, with the chords text
		/// </summary>
		public event EventHandler<string> OnChordTapped;

		/// <summary>
		/// Constructor
		/// </summary>
		public PartControl(Context context) : base(context)
		{
			Orientation = Orientation.Vertical;

			Inflate(this.Context, Resource.Layout.PartControl, this);

			_lblPartName = FindViewById<TextView>(Resource.Id._lblPartName);
			_layoutLines = FindViewById<LinearLayout>(Resource.Id._layoutLines);
		}

		/// <summary>
		/// Update the control with a part, the font size (sp) and the indent (pixels) of continuation lines
		/// </summary>
		public void Update(Part part, float fontSize, int continuationLineIndentPixels)
		{
			// Update only stores these values. AddLines reads them, so Update must come before
			// AddLines.
			_part = part;
			_fontSize = fontSize;
			_continuationLineIndentPixels = continuationLineIndentPixels;

			_lblPartName.Text = part.Name;
			_lblPartName.Visibility = string.IsNullOrEmpty(part.Name) ? ViewStates.Gone : ViewStates.Visible;
		}

		/// <summary>
		/// Create a line view for each line of the part
		/// </summary>
		public void AddLines()
		{
			// Old line views are always removed first, so repeated calls never stack lines. With
			// no part, the list stays empty.
			_layoutLines.RemoveAllViews();

			if (_part == null) return;

			// The font is loaded once per control, on the first AddLines.
			if (_typeface == null)
			{
				_typeface = Typeface.CreateFromAsset(this.Context.Assets, "fonts/RobotoMono-Bold.ttf");
			}

			foreach (var line in _part.Lines)
			{
				_layoutLines.AddView(CreateLineView(line));
			}
		}

		/// <summary>
		/// Create the view of one line: the chords over the words
		/// </summary>
		private View CreateLineView(Line line)
		{
			var lineView = View.Inflate(this.Context, Resource.Layout.LineControl, null);

			var lblChords = lineView.FindViewById<TextView>(Resource.Id._lblChords);
			var lblWords = lineView.FindViewById<TextView>(Resource.Id._lblWords);

			// A Words line shows no chords and a Chords line shows no words. Any other type shows
			// both.
			bool hasChords = line.Type != LineType.Words;
			bool hasWords = line.Type != LineType.Chords;

			lblChords.Visibility = hasChords ? ViewStates.Visible : ViewStates.Gone;
			if (hasChords)
			{
				// Captured per line, so each tap reports that line's own chords.
				string chords = line.Chords;
				SetLineText(lblChords, chords, ChordsColor);
				lblChords.Click += (sender, e) =>
				{
					if (OnChordTapped != null) OnChordTapped(this, chords);
				};
			}

			lblWords.Visibility = hasWords ? ViewStates.Visible : ViewStates.Gone;
			if (hasWords)
			{
				SetLineText(lblWords, line.Words, WordsColor);
			}

			// Only split continuation lines are indented, and only with left padding.
			if (line.ContinuationMode == LineContinuationMode.MiddleSplit ||
				line.ContinuationMode == LineContinuationMode.LastSplit)
			{
				lineView.SetPadding(_continuationLineIndentPixels, 0, 0, 0);
			}

			return lineView;
		}

		/// <summary>
		/// Show a line's text in the monospace font, at the font size, in a colour
		/// </summary>
		private void SetLineText(TextView label, string text, Color color)
		{
			label.Typeface = _typeface;
			label.SetTextSize(ComplexUnitType.Sp, _fontSize);
			label.SetTextColor(color);
			label.Text = text;
		}

		/// <summary>
		/// Colour of the chords
		/// </summary>
		private static Color ChordsColor
		{
			get { return ZaldevexApp.BackgroundColor; }
		}

		/// <summary>
		/// Colour of the words
		/// </summary>
		private static Color WordsColor
		{
			get { return Color.Black; }
		}

		private Part _part;
		private float _fontSize;
		private int _continuationLineIndentPixels;
		private Typeface _typeface;

		private TextView _lblPartName;
		private LinearLayout _layoutLines;
	}
}
