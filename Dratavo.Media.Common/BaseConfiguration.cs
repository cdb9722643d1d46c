namespace Dratavo.Media.Common
{
	/// <summary>
	/// What an app tells the shared library about itself.
	/// </summary>
	public abstract class BaseConfiguration
	{
		public abstract string Title { get; }

		public abstract string Game { get; }

		public abstract string GameTitle { get; }

		public abstract int[] ToolbarColorRgb { get; }

		public abstract string TrackingId { get; }
	}

	public static class Library
	{
		public static BaseConfiguration Configuration { get; private set; }

		public static void Initialize(BaseConfiguration configuration)
		{
			Configuration = configuration;
		}
	}
}
