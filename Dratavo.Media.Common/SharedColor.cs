/*
 * Holds a colour as four bytes and converts it to and from hex text. ToString always writes the
 * eight-digit #AARRGGBB form, which FromHex reads back.
 */
using System;
using System.Globalization;

namespace Dratavo.Media.Common
{
	/// <summary>
	/// A platform-neutral ARGB colour.
	/// </summary>
	public struct SharedColor
	{
		public byte A { get; }
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		public SharedColor(byte r, byte g, byte b, byte a = 255)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public static SharedColor FromRgb(int r, int g, int b)
		{
			// Each int is cast to a byte, which keeps only its low 8 bits, so 256 becomes 0.
			return new SharedColor((byte)r, (byte)g, (byte)b);
		}

		/// <summary>
		/// Reads "#RGB", "#RRGGBB" or "#AARRGGBB", with or without the '#'.
		/// </summary>
		public static SharedColor FromHex(string hex)
		{
			hex = hex.TrimStart('#');
			if (hex.Length == 3)
				hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
			if (hex.Length == 6)
				hex = "FF" + hex;
			if (hex.Length != 8)
				throw new FormatException("Not a colour: " + hex);
			var argb = uint.Parse(hex, NumberStyles.HexNumber);
			// For "#80FF0000", argb is 0x80FF0000, giving R 0xFF, G 0, B 0 and A 0x80.
			return new SharedColor((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));
		}

		public static SharedColor White => new SharedColor(255, 255, 255);

		public static SharedColor Transparent => new SharedColor(0, 0, 0, 0);

		public static SharedColor Default => new SharedColor(0, 0, 0);

		public override string ToString()
		{
			return $"#{A:X2}{R:X2}{G:X2}{B:X2}";
		}
	}
}
