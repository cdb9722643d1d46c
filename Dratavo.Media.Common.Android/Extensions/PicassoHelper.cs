/*
 * Extension methods that pass a resource id or URL through Picasso and size the image to the
 * ImageView with Fit, then crop, fit inside, or skip the fade. The resource-id overloads go
 * straight to Picasso, while the URL overloads check the URL first.
 */
using Android.Widget;
using Square.Picasso;

namespace Dratavo.Media.Common.Android.Extensions
{
	/// <summary>
	/// Loads images into ImageViews through Picasso. An empty URL clears the image, since Picasso
	/// refuses an empty path.
	/// </summary>
	public static class PicassoHelper
	{
		public static void CenterCropFit(this ImageView imageView, int resourceId)
		{
			Picasso.With(imageView.Context).Load(resourceId).Fit().CenterCrop().Into(imageView);
		}

		public static void CenterInsideFit(this ImageView imageView, int resourceId)
		{
			Picasso.With(imageView.Context).Load(resourceId).Fit().CenterInside().Into(imageView);
		}

		public static void CenterInsideFit(this ImageView imageView, string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				imageView.SetImageDrawable(null);
				return;
			}

			Picasso.With(imageView.Context).Load(url).Fit().CenterInside().Into(imageView);
		}

		public static void CenterInsideFitWithError(this ImageView imageView, int errorResourceId, string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				// With no URL the error image is shown at once, the same image Picasso shows when
				// a load fails.
				imageView.SetImageResource(errorResourceId);
				return;
			}

			Picasso.With(imageView.Context).Load(url).Fit().CenterInside().Error(errorResourceId).Into(imageView);
		}

		public static void FitNoFade(this ImageView imageView, int resourceId)
		{
			Picasso.With(imageView.Context).Load(resourceId).Fit().NoFade().Into(imageView);
		}

		public static void FitNoFade(this ImageView imageView, string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				imageView.SetImageDrawable(null);
				return;
			}

			Picasso.With(imageView.Context).Load(url).Fit().NoFade().Into(imageView);
		}
	}
}
