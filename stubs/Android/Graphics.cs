// Part of the stand-in for the Android platform: Android.Graphics and its drawables (colours, paint, typefaces).
using System;
using System.Globalization;
using Android.Content.Res;
using StandIn;

namespace Android.Graphics
{
	public struct Color : IEquatable<Color>
	{
		private readonly int _argb;

		public Color(int argb)
		{
			_argb = argb;
		}

		public Color(int r, int g, int b) : this(r, g, b, 255)
		{
		}

		public Color(int r, int g, int b, int a)
		{
			_argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public byte A => (byte)(_argb >> 24);

		public byte R => (byte)(_argb >> 16);

		public byte G => (byte)(_argb >> 8);

		public byte B => (byte)_argb;

		public static Color Black => new Color(unchecked((int)0xff000000));

		public static Color White => new Color(unchecked((int)0xffffffff));

		public static Color Transparent => new Color(0);

		public static Color Rgb(int red, int green, int blue)
		{
			return new Color(red, green, blue);
		}

		/// <summary>Parses #RRGGBB or #AARRGGBB, as Color.parseColor does.</summary>
		public static Color ParseColor(string colorString)
		{
			// Only the hex forms are read here. A colour name such as "red", which Android's
			// parseColor accepts, throws in this stub.
			if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
				&& uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
			{
				if (colorString.Length == 7)
					value |= 0xff000000;
				return new Color(unchecked((int)value));
			}
			throw new Java.Lang.IllegalArgumentException("Unknown color");
		}

		public int ToArgb()
		{
			return _argb;
		}

		public static implicit operator int(Color color)
		{
			return color._argb;
		}

		public static bool operator ==(Color left, Color right)
		{
			return left._argb == right._argb;
		}

		public static bool operator !=(Color left, Color right)
		{
			return left._argb != right._argb;
		}

		public bool Equals(Color other)
		{
			return _argb == other._argb;
		}

		public override bool Equals(object obj)
		{
			return obj is Color other && Equals(other);
		}

		public override int GetHashCode()
		{
			return _argb;
		}

		public override string ToString()
		{
			return "#" + _argb.ToString("X8", CultureInfo.InvariantCulture);
		}
	}

	public class Rect : Java.Lang.Object
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public int Width()
		{
			return Right - Left;
		}

		public int Height()
		{
			return Bottom - Top;
		}
	}

	public sealed class Typeface : Java.Lang.Object
	{
		private Typeface(string path)
		{
			Path = path;
		}

		internal string Path { get; }

		/// <summary>Loads a font from the app's assets; fails as on a phone when the asset is absent.</summary>
		public static Typeface CreateFromAsset(AssetManager mgr, string path)
		{
			string file = System.IO.Path.Combine(Host.ResourceRoot, "Assets", path);
			if (!System.IO.File.Exists(file))
				throw new Java.Lang.RuntimeException("Font asset not found " + path);
			return new Typeface(path);
		}
	}

	public class PorterDuff : Java.Lang.Object
	{
		public sealed class Mode : Java.Lang.Object
		{
			private Mode()
			{
			}

			public static Mode SrcAtop { get; } = new Mode();
		}
	}

	public class Paint : Java.Lang.Object
	{
		public sealed class Style : Java.Lang.Object
		{
			private Style()
			{
			}

			public static Style Fill { get; } = new Style();
		}

		public float TextSize { get; set; } = 12f;

		public Color Color { get; set; }

		public Typeface Typeface { get; private set; }

		public Typeface SetTypeface(Typeface typeface)
		{
			Typeface = typeface;
			return typeface;
		}

		/// <summary>
		/// The style is ignored in this stub; Android uses it to choose fill or stroke when
		/// drawing.
		/// </summary>
		public void SetStyle(Style style)
		{
		}

		/// <summary>A plain measure: each character is 0.6 × TextSize wide and the text TextSize high.</summary>
		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			// The typeface is not used. For example, with TextSize 20 and 5 characters, Top is -20
			// and Right is 60.
			bounds.Left = 0;
			bounds.Top = -(int)Math.Round(TextSize);
			bounds.Right = (int)Math.Round(0.6 * TextSize * (end - start));
			bounds.Bottom = 0;
		}
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		internal Color? ColorFilter { get; private set; }

		/// <summary>
		/// The mode is ignored here; only the colour is kept, where Android blends by the given
		/// mode.
		/// </summary>
		public void SetColorFilter(Color color, PorterDuff.Mode mode)
		{
			ColorFilter = color;
		}

		public void ClearColorFilter()
		{
			ColorFilter = null;
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }
	}

	public class GradientDrawable : Drawable
	{
		public sealed class Orientation : Java.Lang.Object
		{
			private Orientation()
			{
			}

			public static Orientation TopBottom { get; } = new Orientation();
		}

		public int[] Colors { get; private set; }

		/// <summary>
		/// The orientation is ignored in this stub; Android uses it to set the direction of the
		/// gradient.
		/// </summary>
		public void SetOrientation(Orientation orientation)
		{
		}

		public void SetColors(int[] colors)
		{
			Colors = colors;
		}
	}

	/// <summary>A drawable loaded from the app's resources (its file was found).</summary>
	internal sealed class ResourceDrawable : Drawable
	{
		public ResourceDrawable(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}

namespace Java.Lang
{
	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message)
		{
		}
	}
}
