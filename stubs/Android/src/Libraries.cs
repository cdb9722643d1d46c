// Stand-ins for Square.Picasso and Grantland.Widget (autofit): nothing is downloaded or resized;
// an ImageView keeps the URL or resource name it was given.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Widget;

namespace Square.Picasso
{
	public class Picasso
	{
		private static readonly Picasso Instance = new Picasso();

		public static Picasso With(Context context) => Instance;

		public RequestCreator Load(string path)
		{
			if (path != null && path.Trim().Length == 0)
				throw new ArgumentException("Path must not be empty.");
			return new RequestCreator(path);
		}

		public RequestCreator Load(int resourceId)
		{
			if (resourceId == 0)
				throw new ArgumentException("Resource ID must not be zero.");
			return new RequestCreator("@drawable/" + ResourceTable.Name("Drawable", resourceId));
		}
	}

	public class RequestCreator
	{
		private readonly string _source;
		private string _error;

		internal RequestCreator(string source) { _source = source; }

		public RequestCreator Fit() => this;
		public RequestCreator CenterCrop() => this;
		public RequestCreator CenterInside() => this;
		public RequestCreator NoFade() => this;

		public RequestCreator Error(int resourceId)
		{
			_error = "@drawable/" + ResourceTable.Name("Drawable", resourceId);
			return this;
		}

		/// <summary>
		/// Sets the source at once and never fails, so the Error drawable is never shown; Picasso
		/// loads asynchronously and shows it on failure.
		/// </summary>
		public void Into(ImageView target)
		{
			target.ImageSource = _source;
		}
	}
}

namespace Grantland.Widget
{
	public class AutofitHelper
	{
		private AutofitHelper(TextView view) { View = view; }

		public TextView View { get; }

		public static AutofitHelper Create(TextView view) => new AutofitHelper(view);
	}
}
