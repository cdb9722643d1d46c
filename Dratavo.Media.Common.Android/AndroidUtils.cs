/*
 * Converts dp to whole pixels using the screen density, rounding to nearest.
 */
using System;
using Android.Content;

namespace Dratavo.Media.Common.Android
{
	public static class AndroidUtils
	{
		public static int DpToPixels(Context context, int dp)
		{
			return (int)Math.Round(dp * context.Resources.DisplayMetrics.Density);
		}
	}
}
