// Stand-in for Android.Graphics and Android.Graphics.Drawables: colours and drawables are plain
// values, and Canvas records what is drawn on it instead of rendering.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Graphics
{
	public struct Color
	{
		private readonly int _argb;

		public Color(int argb) { _argb = argb; }

		public Color(int r, int g, int b, int a = 255) { _argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff); }

		public byte A => (byte)(_argb >> 24);
		public byte R => (byte)(_argb >> 16);
		public byte G => (byte)(_argb >> 8);
		public byte B => (byte)_argb;

		public int ToArgb() => _argb;

		public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);

		public static implicit operator int(Color color) => color._argb;

		public static Color Transparent => new Color(0);
		public static Color Black => new Color(0, 0, 0);
		public static Color White => new Color(255, 255, 255);
		public static Color LightGray => new Color(0xd3, 0xd3, 0xd3);
		public static Color Gray => new Color(0x80, 0x80, 0x80);

		public override string ToString() => "#" + ((uint)_argb).ToString("X8", CultureInfo.InvariantCulture);
	}

	public class PorterDuff
	{
		public enum Mode { SrcIn, SrcAtop, Multiply, Screen }
	}

	public class Paint
	{
		public enum Style { Fill, Stroke, FillAndStroke }

		public Color Color { get; set; } = Color.Black;
		public float StrokeWidth { get; set; }
		public bool AntiAlias { get; set; }

		public void SetStyle(Style style) { PaintStyle = style; }

		public Style PaintStyle { get; private set; }
	}

	public class Rect
	{
		public int Left, Top, Right, Bottom;

		public void Set(int left, int top, int right, int bottom)
		{
			Left = left; Top = top; Right = right; Bottom = bottom;
		}
	}

	public class RectF
	{
		public float Left, Top, Right, Bottom;

		public RectF() { }

		public RectF(float left, float top, float right, float bottom) { Set(left, top, right, bottom); }

		public void Set(float left, float top, float right, float bottom)
		{
			Left = left; Top = top; Right = right; Bottom = bottom;
		}
	}

	/// <summary>Records each drawing call as a line of text (see Operations).</summary>
	public class Canvas
	{
		/// <summary>
		/// Android's Canvas draws into a Bitmap and has no width-and-height constructor; here the
		/// sizes are plain numbers and no pixels exist.
		/// </summary>
		public Canvas(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }
		public int Height { get; }

		public List<string> Operations { get; } = new List<string>();

		private static string F(float v) => v.ToString("0.#", CultureInfo.InvariantCulture);

		public void DrawCircle(float cx, float cy, float radius, Paint paint)
		{
			Operations.Add($"circle {F(cx)},{F(cy)} r={F(radius)} {paint.Color}");
		}

		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
		{
			Operations.Add($"line {F(startX)},{F(startY)} {F(stopX)},{F(stopY)} {paint.Color} width={F(paint.StrokeWidth)}");
		}

		/// <summary>
		/// useCenter and the paint's style and stroke width are not recorded, so a filled wedge and
		/// an open arc log the same line.
		/// </summary>
		public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
		{
			Operations.Add($"arc {F(oval.Left)},{F(oval.Top)} {F(oval.Right)},{F(oval.Bottom)} start={F(startAngle)} sweep={F(sweepAngle)} {paint.Color}");
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable
	{
		/// <summary>The resource name ("@drawable/x") this drawable came from, if any.</summary>
		public string Source { get; set; }

		public Color? ColorFilter { get; private set; }

		/// <summary>
		/// The mode is ignored and only the colour is stored, whereas Android applies the colour as
		/// a PorterDuff colour filter with that mode.
		/// </summary>
		public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; }

		public override string ToString() => Source ?? GetType().Name;
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }

		public Color Color { get; }

		public override string ToString() => Color.ToString();
	}

	public class GradientDrawable : Drawable
	{
		public enum Orientation { TopBottom, TrBl, RightLeft, BrTl, BottomTop, BlTr, LeftRight, TlBr }

		public GradientDrawable(Orientation orientation, int[] colors)
		{
			GradientOrientation = orientation;
			Colors = colors;
		}

		public Orientation GradientOrientation { get; }
		public int[] Colors { get; }
		public float CornerRadius { get; private set; }

		public void SetCornerRadius(float radius) { CornerRadius = radius; }

		public override string ToString() => "gradient " + string.Join(" ", Array.ConvertAll(Colors, c => new Color(c).ToString()));
	}
}
