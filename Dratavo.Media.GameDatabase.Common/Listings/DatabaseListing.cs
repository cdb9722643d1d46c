using SQLite;
using System.Collections.Generic;
using Dratavo.Media.GameDatabase.Common.DatabaseImporter;

namespace Dratavo.Media.GameDatabase.Common.Listings
{
	/// <summary>
	/// Implementation of the <see cref="Dratavo.Media.GameDatabase.Common.Listings.IListing"/> interface.
	/// </summary>
	public class DatabaseListing : IListing
	{
		public DatabaseListing()
		{
		}

		/// <summary>
		/// Ignores its arguments; every property stays unset.
		/// </summary>
		public DatabaseListing(string tableName, string titleColumnName, List<string> displayColumns)
		{
		}

		/// <summary>
		/// The main identifier into the database.
		/// </summary>
		public int ID { get; set; }

		/// <summary>
		/// Title strings.
		/// </summary>
		/// <value>The title.</value>
		public List<string> Titles { get; set; }

		/// <summary>
		/// The string data to display.
		/// </summary>
		/// <value>The columns.</value>
		public List<string> Columns { get; set; }

		/// <summary>
		/// An ARGB (hex) color.
		/// </summary>
		/// <value>The colors.</value>
		public List<uint> Colors { get; set; }

		/// <summary>
		/// A list of paths for images to pull remotely.
		/// </summary>
		/// <value>The images.</value>
		public List<string> Images { get; set; }

		/// <summary>
		/// Stores the given lists as they are; nulls are kept as null.
		/// </summary>
		public DatabaseListing(int id, List<string> title, List<string> columns, List<uint> colors, List<string> images)
		{
			ID = id;
			Titles = title;
			Columns = columns;
			Colors = colors;
			Images = images;
		}
	}
}
