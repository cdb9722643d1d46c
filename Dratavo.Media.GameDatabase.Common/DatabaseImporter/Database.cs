using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	/// <summary>
	/// Root object of a downloaded update payload.
	/// </summary>
	public class Database
	{
		public Database()
		{
		}

		/// <summary>
		/// Gets or sets the update "version". Required.
		/// </summary>
		[JsonProperty("Version", Required = Required.Always)]
		public string Version { get; set; }

		/// <summary>
		/// Gets or sets the schema of the table. Required.
		/// </summary>
		[JsonProperty("Schema", Required = Required.Always)]
		public Schema Schema { get; set; }

		/// <summary>
		/// Gets or sets the data to be inserted into the database. Required.
		/// </summary>
		[JsonProperty("Data", Required = Required.Always)]
		public List<TableData> Data { get; set; }
	}
}
