namespace Dratavo.Media.GameDatabase.Common.Filters
{
	/// <summary>
	/// Maps a raw database value to a display color.
	/// </summary>
	public interface IDatabaseColorMap
	{
		/// <summary>
		/// Gets a string color translated from the database version (the index) into an ARGB hex color (the return value).
		/// </summary>
		/// <returns>The argb.</returns>
		/// <param name="dbValue">Database value.</param>
		uint GetArgb(string dbValue);
	}
}
