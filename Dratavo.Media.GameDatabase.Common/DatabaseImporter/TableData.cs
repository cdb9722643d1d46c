/*
 * Rows for one table, each row mapping a column name to its string value.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public class TableData
	{
		public TableData()
		{
		}

		public string TableName { get; set; }
		public List<Dictionary<string, string>> Data { get; set; }
	}
}
