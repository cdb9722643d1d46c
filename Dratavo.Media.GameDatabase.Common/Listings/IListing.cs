using System;
using System.Collections.Generic;

namespace Dratavo.Media.GameDatabase.Common.Listings
{
	/// <summary>
	/// Holds cell information for a single row. All styling and navigation information are housed here.
	/// </summary>
	public interface IListing
	{
		// Used to store the "Database ID" value.
		int ID { get; }

		// Used for string titles.
		List<string> Titles { get; }

		// String values to be displayed.
		List<string> Columns { get; }

		// An ARGB color. This is calculated via a database map.
		List<uint> Colors { get; }

		// A list of remote paths for images for a particular row.
		List<string> Images { get; }
	}
}
