/*
 * Density-based dp-to-pixel conversion kept as an unrounded float, and a conversion of SharedColor
 * channels in the alpha-first order Color.Argb takes.
 */
using Android.Content;
using Android.Graphics;

namespace Dratavo.Media.Common.Android.Extensions
{
	public static class ContextExtensions
	{
		public static float ConvertDpToPixel(this Context context, float dp)
		{
			return dp * context.Resources.DisplayMetrics.Density;
		}
	}

	public static class SharedColorExtensions
	{
		public static Color ToAndroid(this SharedColor color)
		{
			return Color.Argb(color.A, color.R, color.G, color.B);
		}
	}
}
